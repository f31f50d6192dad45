/*
 * Full buddy list; the nested type adds iq_friend and game_friend, yet list is typed as
 * IQUserResponse.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ.JSON
{
    public class IQBuddyListFullResponse : IQData
    {
        public class IQBuddyUserResponse : IQUserResponse
        {
            public bool iq_friend;
            public bool game_friend;
        }

        public List<IQUserResponse> list;
    }
}
