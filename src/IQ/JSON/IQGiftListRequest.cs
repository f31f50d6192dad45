namespace IQ.JSON
{
    public class IQGiftListRequest : IQRequest
    {
        public int timespan;
        public int? user_id;

        public IQGiftListRequest()
        {
            method = "giftlist";
        }

        /// <summary>
        /// This overload sets method, and user_id is always filled.
        /// </summary>
        public IQGiftListRequest(int aTimespan, int aUserID)
        {
            method = "giftlist";
            timespan = aTimespan;
            user_id = aUserID;
        }
    }
}
