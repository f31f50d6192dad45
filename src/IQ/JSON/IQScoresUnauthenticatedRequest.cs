/*
 * Score query for use without sign-in, limited to country, world or all, and carrying the player's
 * own score.
 */
namespace IQ.JSON
{
    public class IQScoresUnauthenticatedRequest : IQData
    {
        public enum ScoreType
        {
            Country,
            World,
            All
        }

        public IQScoresUnauthenticatedRequest(ScoreType aType, bool aPrevious = false, int aLimit = 50, int aScore = 0, bool aCompact = true)
        {
			previous = aPrevious;
            // All becomes an empty string and any other value its lowercased name, so World
            // becomes world.
            type = aType == ScoreType.All ? string.Empty : aType.ToString().ToLower();
			limit = aLimit;
			score = aScore;
			compact = aCompact;
        }

		/// <summary>
		/// Leaves type null and compact false, while the other constructor defaults compact to
		/// true.
		/// </summary>
		public IQScoresUnauthenticatedRequest()
		{
        }

		public bool previous;
        public string type;
        public int limit;
        public int score;
        public bool compact;
    }
}
