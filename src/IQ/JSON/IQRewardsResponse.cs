/*
 * Reply to the rewards request; an array payload wrapped under list binds to list, and each entry
 * holds a threshold, bundle ids, a level and an id.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQRewardsResponse : IQData
    {
        public List<RewardInfo> list;
        public class RewardInfo
        {
            public int threshold;
            public List<string> bundles;
            public int level;
            public int id;
        }

        public IQRewardsResponse()
        {
            // Starting with an empty list means a reply without the key leaves an empty list, not
            // null.
            list = new List<RewardInfo>();
        }
    }
}
