/*
 * User query naming the user ids to fetch, with previous and compact flags and the method name
 * user.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQUserRequest : IQRequest
    {
        public bool previous;
        public bool compact;
        public IList<int> id;

        public IQUserRequest()
        {
            method = "user";
        }
    }
}
