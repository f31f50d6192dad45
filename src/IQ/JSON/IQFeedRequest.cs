/*
 * Feed payload with a context string and a nullable recipient id.
 */
namespace IQ.JSON
{
    public class IQFeedRequest : IQData
    {
        public string context;
        public int? to;
    }
}
