/*
 * Five buddy-request payloads, each setting its method name in its constructor. Sending and
 * cancelling name the other player by receiver_id, while accepting and rejecting name the
 * request's sender by author_id. The listing request has no fields.
 */
namespace IQ.JSON
{
    public class IQBuddyRequestRequest : IQRequest
    {
        public int receiver_id;

        public IQBuddyRequestRequest()
        {
            method = "buddyrequest";
        }
    }

    public class IQBuddyRequestCancelRequest : IQRequest
    {
        public int receiver_id;

        public IQBuddyRequestCancelRequest()
        {
            method = "buddyrequestcancel";
        }
    }

    public class IQBuddyRequestAcceptRequest : IQRequest
    {
        public int author_id;

        public IQBuddyRequestAcceptRequest()
        {
            method = "buddyrequestaccept";
        }
    }

    public class IQBuddyRequestRejectRequest : IQRequest
    {
        public int author_id;

        public IQBuddyRequestRejectRequest()
        {
            method = "buddyrequestreject";
        }
    }

    public class IQBuddyRequestsRequest : IQRequest
    {
        public IQBuddyRequestsRequest()
        {
            method = "buddyrequests";
        }
    }
}
