/*
 * Stats query whose only field, previous, is false unless the caller passes true.
 */
namespace IQ.JSON
{
    public class IQStatsRequest : IQData
    {
        public bool previous;

        public IQStatsRequest(bool aPrevious = false)
        {
            previous = aPrevious;
        }
    }
}
