using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// Note that this is different from IQLogFacebookApprequestData in a way that
    /// this one is sent to IQ server and the other one is sent through log method.
    /// </summary>
    public class IQApprequestRequest : IQData
    {
        /// <summary>
        /// The recipient ids are ints here, unlike the ulong ids in the log variant.
        /// </summary>
        public string context;
        public List<int> to;

        public IQApprequestRequest(string aContext, List<int> aTo)
        {
            context = aContext;
            to = aTo;
        }
    }
}
