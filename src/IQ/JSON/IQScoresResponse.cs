/*
 * Reply holding score groups, each with its type, previous and related_to_rank flags and its list
 * of users.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQScoresResponse : IQData
    {
        public List<ScoreInfo> list;
        public IQScoresResponse() { list = new List<ScoreInfo>(); }

		public class ScoreInfo {
			public string type;
			public bool previous;
			public bool related_to_rank;
			public List<IQUserResponse> list;
		}
	}
}
