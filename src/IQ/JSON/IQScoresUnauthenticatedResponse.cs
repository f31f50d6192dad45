/*
 * Reply holding score groups, each with its type, previous flag and list of users.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQScoresUnauthenticatedResponse : IQData
    {
        public List<ScoreInfo> list;
        public IQScoresUnauthenticatedResponse() { list = new List<ScoreInfo>(); }

		public class ScoreInfo {
			public string type;
			public bool previous;
            public List<IQUserResponse> list;
		}
	}
}
