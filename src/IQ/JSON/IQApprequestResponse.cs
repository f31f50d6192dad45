namespace IQ.JSON
{
    public class IQApprequestResponse : IQData
    {
        public string title;
        public string message;

        public string action_type;
        public string object_id;
        public string referrer;
        public string[] filters;
        public string method;
        public string data;

        /// <summary>
        /// The target for app requests. This may be null if the to parameter is not passed to the request.
        /// </summary>
        public ulong[] to;

#if UNITY_EDITOR || DEBUG
        public override string ToString()
        {
            return string.Format("[IQApprequestResponse]: Title: '{0}', Message: '{1}', Action Type: '{2}', ObjectID: '{3}'",
                title,
                message,
                action_type ?? string.Empty,
                object_id ?? string.Empty);
        }
#endif
    }
}
