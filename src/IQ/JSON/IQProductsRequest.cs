/*
 * Request whose method name is "products"; RequestAwardLevel and ConsumeProduct attach one as an
 * include.
 */
namespace IQ.JSON
{
    public class IQProductsRequest : IQRequest
    {
        public IQProductsRequest()
        {
            method = "products";
        }
    }
}
