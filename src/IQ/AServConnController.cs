/*
 * Routes connection-channel commands from the server by their cmd name. It answers pings and
 * stores the connection id and encryption key from the welcome. It turns reconnect and disconnect
 * notices into authentication events. The welcome starts the login chain by sending the
 * environment on the user channel. Hello sends the stored connection id together with the last
 * message number seen by the action controller. A failed reconnect clears the stored id, so the
 * next Hello carries an empty one.
 */
using System;
using SELRANEX;

namespace IQ {
	public class AServConnController : AbstractAServServerController {
		private string _connectionID;
		
		public AServConnController(IQFront aIQ) : base(aIQ) {
			_connectionID = string.Empty;
		}
		
		public override void DataReceived(Data aData, Message aMessage) {
			AServData data = aData as AServData;
			AServMessage msg = aMessage as AServMessage;
			// The base records the message's number before the command is dispatched.
			base.DataReceived(data, msg);
			switch (data.cmd) {
				case "ping":
					HandlePing(data);
					break;
				case "welcome":
					HandleWelcome(data);
					break;
				case "reconnectsuccess":
					HandleReconnectSuccess(data);
					break;
				case "reconnectfailed":
					HandleReconnectFailed(data);
					break;
				case "disconnect":
					HandleDisconnect(data);
					break;
				default:
					Debug.LogWarningFormat("[AServConnController] Can't handle data (data: {0})", Debug.cat.Boot, data);
					break;
			}
		}
		
		public void Hello() {
			// The stored id is empty before the first welcome and after a failed reconnect.
			AServHelloRequest cmd = new AServHelloRequest(_connectionID, this.IQ.aservActionController.MsgNum);
			this.IQ.MakeRequest(new AServMessage("conn", cmd));
		}
		
		private void HandlePing(AServData aCommand) {
			AServData response = new AServData();
			response.cmd = "pong";
			this.IQ.MakeRequest(new AServMessage("conn", response));
		}
		
		private void HandleWelcome(AServData aCommand) {
			AServWelcomeResponse response = (AServWelcomeResponse)aCommand;
			
			Debug.LogFormat("Server welcomed us (connectionid: {0})", Debug.cat.Boot, response.connectionid != null ? response.connectionid : "null");
			
			_connectionID = response.connectionid;
			
			// A null key converts to 0, which, like any negative value, keeps the connection
			// unencrypted.
			int cryptKey = Convert.ToInt32(response.cryptkey);
			if (cryptKey > 0) {
				this.IQ.server.SetEncryption(cryptKey);
			} else {
				Debug.Log("Using uncrypted connection", Debug.cat.Boot);
			}
			
			// Sending the environment here means the user controller's setenv reply triggers the
			// zone join next.
			AServSetEnvRequest cmd = new AServSetEnvRequest(Config.ENV);
			this.IQ.MakeRequest(new AServMessage("user", cmd));
		}
		
		public void HandleReconnectSuccess(AServData aCommand) {
			Debug.Log("Reconnected successfully. Waiting for queued server commands.", Debug.cat.Default);
			this.IQ.authenticationManager.FireReconnectSuccessEvent();
		}
		
		public void HandleReconnectFailed(AServData aCommand) {
			Debug.LogWarningFormat("Restoring session failed. Invalidating our session inofrmation and disconnecting.", Debug.cat.Boot);
			_connectionID = string.Empty;
			this.IQ.Disconnect();
			this.IQ.authenticationManager.FireReconnectFailedEvent();
		}
		
		private void HandleDisconnect(AServData aCommand) {
			const int DISCONNECT_CODE_BROKESERVER = 123;
			const int DISCONNECT_CODE_USER_BANNED = 13;
			const int DISCONNECT_CODE_INVALIDAUTH = 14;
			
			AServDisconnectResponse response = (AServDisconnectResponse)aCommand;
			
			// Banned and invalid-auth codes disconnect and report an invalid token. The
			// broken-server code does nothing. Any other code goes to the authentication model
			// with its reason, message and disconnect flag.
			switch (response.code) {
				case DISCONNECT_CODE_BROKESERVER:
					break;
				case DISCONNECT_CODE_USER_BANNED:
					this.IQ.Disconnect();
					this.IQ.authenticationManager.FireInvalidAccessTokenEvent();
					break;
				case DISCONNECT_CODE_INVALIDAUTH:
					this.IQ.Disconnect();
					this.IQ.authenticationManager.FireInvalidAccessTokenEvent();
					break;
				default:
					this.IQ.authenticationModel.Disconnected(response.code, response.reason, response.message, response.disconnect);
					break;
			}
		}

	}
}
