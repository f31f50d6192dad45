/*
 * Results for sending, cancelling, accepting and rejecting buddy requests; each of the four holds
 * only an ok flag.
 */
namespace IQ.JSON
{
    public class IQBuddyRequestResponse : IQData
    {
        public bool ok;
    }

    public class IQBuddyRequestCancelResponse : IQData
    {
        public bool ok;
    }

    public class IQBuddyRequestAcceptResponse : IQData
    {
        public bool ok;
    }

    public class IQBuddyRequestRejectResponse : IQData
    {
        public bool ok;
    }
}
