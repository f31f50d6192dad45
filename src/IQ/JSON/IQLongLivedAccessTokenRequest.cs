/*
 * Payload carrying an access token; the constructor only stores the given string.
 */
namespace IQ.JSON
{
    public class IQLongLivedAccessTokenRequest : IQData
    {
        public string access_token;
        
        public IQLongLivedAccessTokenRequest(string aAccessToken)
        {
            access_token = aAccessToken;
        }
    }
}
