/*
 * Payload with no fields and no method name, derived directly from IQData.
 */
namespace IQ.JSON
{
    public class IQCitiesRequest : IQData
    {
        public IQCitiesRequest() : base()
        {
        }
    }
}
