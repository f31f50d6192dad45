/*
 * Pending buddy requests, split into the users who sent them and the users who received them.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ.JSON
{
    public class IQBuddyRequestsResponse : IQData
    {
        public List<IQUserResponse> request_senders;
        public List<IQUserResponse> request_receivers;
    }
}
