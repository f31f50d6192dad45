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
        /// This overload does not set method, and user_id is always filled.
        /// </summary>
        public IQGiftListRequest(int aTimespan, int aUserID)
        {
            timespan = aTimespan;
            user_id = aUserID;
        }
    }
}
