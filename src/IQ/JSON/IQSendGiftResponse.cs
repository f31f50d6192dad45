/*
 * Reply to a gift request that echoes the bundle id, type and user ids with an ok flag.
 */
namespace IQ.JSON
{
    public class IQSendGiftResponse : IQData
    {
        public bool ok;
        public string bundle_id;
        public string type;
        public int[] user_ids;
    }
}
