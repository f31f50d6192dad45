/*
 * Request base with no members; its constructor only chains to IQRequest.
 */
namespace IQ.JSON
{
    public class AbstractLogDataRequest : IQRequest
    {
        public AbstractLogDataRequest() : base()
        {      
        }
    }
}
