namespace IQ.JSON
{
    public class IQLongLivedAccessTokenResponse : IQData
    {
        public string access_token;
        public int expires_in;

#if UNITY_EDITOR || DEBUG
        public override string ToString()
        {
            return string.Format("[IQLongLivedAccessTokenResponse]: access_token: {0}, expires_in: {1}", access_token, expires_in);
        }
#endif
    }
}
