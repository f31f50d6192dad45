/*
 * Stats reply with country and peer average scores and, for each gender, a score, a count n and
 * its leaders.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQStatsResponse : IQData
    {
        public int country_score;
        public int peer_average_score;
        public bool previous;

        public IList<GenderInfo> genders;

        public class GenderInfo
        {
            public string gender;
            public IList<IQUserResponse> leader;
            public int score;
            public int n;
        }

        public IQStatsResponse() { genders = new List<GenderInfo>(); }
    }
}
