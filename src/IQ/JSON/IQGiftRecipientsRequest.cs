namespace IQ.JSON
{
    /// <summary>
    /// Asks who received gifts of one type within a time span.
    /// </summary>
    public class IQGiftRecipientsRequest : IQRequest
    {
        public int timespan;
        public string type;

        public IQGiftRecipientsRequest()
        {
            method = "giftrecipients";
        }

        /// <summary>
        /// This overload also sets the time span and gift type.
        /// </summary>
        public IQGiftRecipientsRequest(int aTimespan, string aType)
        {
            method = "giftrecipients";
            timespan = aTimespan;
            type = aType;
        }
    }
}
