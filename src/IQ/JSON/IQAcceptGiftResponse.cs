/*
 * Gift acceptance result: ok flag, accepted IDs and failed IDs.
 */
namespace IQ.JSON
{
    public class IQAcceptGiftResponse : IQData
    {
        public bool ok;
        public int[] gift_ids;
        public int[] failed_gift_ids;
    }
}
