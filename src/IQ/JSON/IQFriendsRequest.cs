/*
 * Request whose method name is "friends", with no parameters.
 */
namespace IQ.JSON
{
    public class IQFriendsRequest : IQRequest
    {
        public IQFriendsRequest()
        {
            method = "friends";
        }
    }
}
