using IQ.JSON;
using SELRANEX;
using UnityEngine;
using Debug = SELRANEX.Debug;

namespace IQ
{
    /// <summary>
    /// Encapsulating class of the iq IQ AServ API for Unity.
    ///
    /// This class should be initialized at startup.
    /// The application can then retrieve models and controllers, and interact with the service and server.
    /// </summary>
    public class IQFrontAServ: IQFront
    {
        #region Controllers
        /// <summary>
        /// Hides the base aservActionController. This one is only a stored field, filled by
        /// SetActionController.
        /// </summary>
        public AServActionController aservActionController { get; private set; }
        public void SetActionController(AServActionController aAServActionController)
        {
            aservActionController = aAServActionController;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public IQFrontAServ()
            : base()
        {
            // The websocket transport is chosen here; this subclass never sets requestManager, so
            // it stays null.
            server = new WebSocketServerIOUnityEditor(this);
            authenticationManager = new AServAuthenticationManager(this);
        }
        
        public override void MakeRequest(Data aData)
        {
            // A bare Data is sent as type "user". The cast throws if aData is not AServData.
            MakeRequest("user", (AServData)aData);
        }

        public override void MakeRequest(string aType, Data aData)
        {
            MakeRequest(new AServMessage(aType, (AServData)aData));
        }

        public override void MakeRequest(Message aMessage)
        {
            server.MakeRequest(aMessage);
        }

        public override void Disconnect()
        {
            Debug.LogWarning("Closing connection", Debug.cat.Network);

            // Marked unauthenticated before closing, so handlers triggered by the close already
            // see the logged-out state.
            authenticationModel.Authenticated = false;
            server.CloseConnection();
        }

        #endregion
    }
}
