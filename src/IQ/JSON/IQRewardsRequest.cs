/*
 * Request with the method name rewards and no further fields.
 */
namespace IQ.JSON
{
    public class IQRewardsRequest : IQRequest
    {
        public IQRewardsRequest() { method = "rewards"; }
    }
}
