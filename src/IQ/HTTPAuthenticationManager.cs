using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Logs in to the IQ back end with the "auth" call; its reply marks the session
    /// authenticated.
    /// </summary>
    public class HTTPAuthenticationManager : AuthenticationManager
    {
        public HTTPAuthenticationManager(IQFront aIQ) : base(aIQ)
        {
        }

        public override void RequestAuth(bool aIsRefresh = false, IList<IQSingleMessage> aInclude = null)
        {
            this.IQ.authController.RequestAuth(aIsRefresh, aInclude);
        }
    }
}
