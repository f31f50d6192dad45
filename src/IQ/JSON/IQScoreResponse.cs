/*
 * Reply to a score submission with an ok flag and a feed context string.
 */
namespace IQ.JSON
{
    public class IQScoreResponse : IQData
    {
        public bool ok;
        public string feed_context;
    }
}
