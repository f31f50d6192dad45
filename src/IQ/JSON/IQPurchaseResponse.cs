/*
 * Purchase result holding only an ok flag.
 */
namespace IQ.JSON
{
    public class IQPurchaseResponse : IQData
    {
        public bool ok;
    }
}
