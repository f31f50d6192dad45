/*
 * Request whose method name is "countries", with no parameters.
 */
namespace IQ.JSON
{
    public class IQCountriesRequest : IQRequest
    {
        public IQCountriesRequest()
        {
            method = "countries";
        }
    }
}
