/*
 * Friends response; the constructor creates an empty user list, so list isn't null initially.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQFriendsResponse : IQData
    {
        public List<IQUserResponse> list;

        public IQFriendsResponse()
        {
            list = new List<IQUserResponse>();
        }
    }
}
