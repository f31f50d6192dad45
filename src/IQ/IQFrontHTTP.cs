using IQ.JSON;
using SELRANEX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Debug = SELRANEX.Debug;

namespace IQ
{
    /// <summary>
    /// Encapsulating class of the iq IQ API for Unity.
    ///
    /// This class should be initialized at startup.
    /// The application can then retrieve models and controllers, and interact with the service and server.
    /// </summary>
    public class IQFrontHTTP: IQFront
    {

        #region Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IQFrontHTTP()
            : base()
        {
            // The HTTP transport and its auth and request managers. MakeRequest(Data) is not
            // overridden, so the base version still throws.
            server = new HTTPServerIO(this);
            authenticationManager = new HTTPAuthenticationManager(this);
            requestManager = new HTTPRequestManager(this);
        }

        public override void MakeRequest(string aType, Data aData)
        {
            MakeRequest(new IQSingleMessage(aType, (IQData)aData));
        }

        public override void MakeRequest(Message aMessage)
        {
            // Throws InvalidCastException for any non-IQ message.
            IQMessage iqMessage = (IQMessage)aMessage;

            switch (iqMessage.method)
            {
                // These methods go out without a Facebook login; auth is needed to log in in the
                // first place.
                case "auth":
                case "scoresunauthenticated":
                case "time":
                    server.MakeRequest(aMessage);
                    break;

                default:
                    if (facebookManager.IsLoggedIn)
                    {
                        server.MakeRequest(aMessage);
                    }
                    else
                    {
                        // The message is dropped, not queued; the caller gets no error beyond this
                        // log.
                        Debug.LogWarningFormat("Refusing to send when not connected to Facebook (message.method: {0})", Debug.cat.Network, iqMessage.method);
                    }
                    break;
            }
        }



        #endregion
    }
}
