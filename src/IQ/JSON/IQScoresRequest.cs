/*
 * Query for score lists; the first constructor fills every field from its arguments, and the enum
 * value chooses which list is asked for.
 */
using System;

namespace IQ.JSON
{
	public class IQScoresRequest : IQData
	{
        public enum ScoreType
        {
            Friends,
            City,
            Country,
            World,
			All
        }

		public IQScoresRequest(bool aPrevious = false, ScoreType aType = ScoreType.All, int aLimit = 50, bool aRelatedToRank = false, bool aCompact = false)
		{
            previous = aPrevious;
            // All is sent as an empty string and any other value as its lowercased name, so City
            // becomes city.
            type = aType == ScoreType.All ? string.Empty : aType.ToString().ToLower();
            limit = aLimit;
            related_to_rank = aRelatedToRank;
            compact = aCompact;
		}

		public IQScoresRequest(string aType)
		{
            // Only type is set; previous, limit, related_to_rank and compact keep their defaults
            // of false and 0.
            type = aType;
		}

        public bool previous;
        public string type;
        public int limit;
        public bool related_to_rank;
        public bool compact;
	}
}
