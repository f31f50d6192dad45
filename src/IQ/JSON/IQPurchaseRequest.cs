/*
 * Purchase payload: payment id, receipt, signature, extra data, bundle id and a test flag.
 */
namespace IQ.JSON
{
    public class IQPurchaseRequest : IQData
    {
        public string payment_id;
        public string receipt;
        public string signature;
        public string data;
        public bool test_purchase;
        public string bundle_id;
    }
}
