/*
 * Request with the method name time and no further fields.
 */
namespace IQ.JSON
{
    public class IQTimeRequest : IQRequest
    {
        public IQTimeRequest()
        {
            method = "time";
        }
    }
}
