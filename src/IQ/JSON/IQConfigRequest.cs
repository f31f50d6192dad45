/*
 * Request whose method name is "config", with no parameters.
 */
namespace IQ.JSON
{
    public class IQConfigRequest : IQRequest
    {
        public IQConfigRequest()
        {
            method = "config";
        }
    }
}
