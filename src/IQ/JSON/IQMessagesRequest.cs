/*
 * Request whose method name is "messages", with no parameters.
 */
namespace IQ.JSON
{
    public class IQMessagesRequest : IQRequest
    {
        public IQMessagesRequest()
        {
            method = "messages";
        }
    }
}
