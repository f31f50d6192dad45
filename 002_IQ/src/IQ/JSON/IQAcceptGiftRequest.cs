namespace IQ.JSON
{
    public class IQAcceptGiftRequest : IQRequest
    {
        public int[] gift_ids;

        public IQAcceptGiftRequest()
        {
            method = "acceptgift";
        }

        /// <summary>
        /// This overload does not set method; an empty array leaves gift_ids null.
        /// </summary>
        public IQAcceptGiftRequest(int[] aGiftIDs)
        {
            if (aGiftIDs.Length == 0)
                return;
            gift_ids = aGiftIDs;
        }
    }
}
