/*
 * Request whose method name is "buddylistfull", with no parameters.
 */
namespace IQ.JSON
{
    public class IQBuddyListFullRequest : IQRequest
    {
        public IQBuddyListFullRequest()
        {
            method = "buddylistfull";
        }
    }
}
