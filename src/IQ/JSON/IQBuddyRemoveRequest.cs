/*
 * Request removing a buddy by user_id, under method name "buddyremove".
 */
namespace IQ.JSON
{
    public class IQBuddyRemoveRequest : IQRequest
    {
        public int user_id;

        public IQBuddyRemoveRequest()
        {
            method = "buddyremove";
        }
    }
}
