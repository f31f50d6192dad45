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
        /// This overload sets method via the default constructor; an empty array leaves gift_ids null.
        /// </summary>
        public IQAcceptGiftRequest(int[] aGiftIDs) : this()
        {
            if (aGiftIDs.Length == 0)
                return;
            gift_ids = aGiftIDs;
        }
    }
}
