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
        /// This overload does not set method.
        /// </summary>
        public IQGiftRecipientsRequest(int aTimespan, string aType)
        {
            timespan = aTimespan;
            type = aType;
        }
    }
}
