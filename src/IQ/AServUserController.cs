/*
 * Handles user-channel commands. It continues the login sequence: a setenv reply triggers a join
 * of the poker zone, and the join reply sets the authenticated flag. It also unwraps IQ payloads.
 * An iq or iqerror command carries an inner reply, which is serialized back to JSON, parsed into
 * an IQ message by the response controller, and handed to the controller that message maps to.
 * Exceptions from iq and iqerror handling are logged and swallowed, so dispatch goes on after one
 * bad payload.
 */
using System;
using UnityEngine;
using SELRANEX;
using IQ.JSON;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;

namespace IQ {
	public class AServUserController : AbstractAServServerController {
		public AServUserController(IQFront aIQ) : base(aIQ) {
		
		}
		
		public override void DataReceived(Data aData, Message aMessage) {
			AServData data = aData as AServData;
			AServMessage msg = aMessage as AServMessage;
			base.DataReceived(data, msg);
			
			switch (data.cmd) {
				case "setenv":
					HandleSetEnv(data);
					break;
				case "joinzone":
					HandleJoinZone(data);
					break;
				case "login":
					HandleLogin(data);
					break;
				case "iq":
					try {
						HandleIQ(data);
					} catch (Exception ex) {
						Debug.LogWarning("Could not handle IQ command.. ignoring: " + ex);
						Debug.LogException(ex);
					}
					break;
				case "iqerror":
					try {
						HandleIQError(data);
					} catch (Exception ex) {
						Debug.LogWarning("Could not handle IQ command.. ignoring: " + ex);
						Debug.LogException(ex);
					}
					break;
				case "invalidaccesstoken":
					this.IQ.authenticationManager.FireInvalidAccessTokenEvent();
					break;
				default:
					Debug.LogWarning("[UserController] Can't handle data");
					break;
			}
		}
		
		public void NewAccessToken(string aNewAccessToken) {
			AServNewAccessTokenRequest request = new AServNewAccessTokenRequest();
			request.newtoken = aNewAccessToken;
			this.IQ.MakeRequest(request);
		}
		
		public void SetEnv(string aEnv) {
			AServSetEnvRequest cmd = new AServSetEnvRequest(aEnv);
			this.IQ.MakeRequest(cmd);
		}

		private void HandleSetEnv(AServData aCommand) {
			AServJoinZoneRequest cmd = new AServJoinZoneRequest();
			cmd.zone = "poker";
			this.IQ.MakeRequest(new AServMessage("user", cmd));
		}

		private void HandleJoinZone(AServData aCommand) {
			AServJoinZoneResponse response = (AServJoinZoneResponse)aCommand;
			
			// A false success leaves the model unauthenticated. This is the last step of the
			// sequence that the welcome started.
			this.IQ.authenticationModel.Authenticated = response.success;
		}

		private void HandleLogin(AServData aCommand) {
		
		}
		private void HandleIQ(AServData aCommand) {
			AServIQResponse response = (AServIQResponse)aCommand;
			
			System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
			stopWatch.Start();
			// The whole response is serialized, not just its json field, so GetMessage receives
			// the complete response as JSON text.
			string json = JsonConvert.SerializeObject(response, Formatting.None);
			stopWatch.Stop();
			IQSingleMessage msg = this.IQ.iqResponseController.GetMessage(json);
	
			// A null message or controller ends handling with a warning that names the command and
			// the raw json.
			if (msg == null) {
				UnityEngine.Debug.LogWarningFormat("Could not parse message to valid IQ message. Ignoring message (iqcmd: '{0}', json: '{1}')", response.iqcmd, response.json);
				return;
			}
			
			IServerController controller = this.IQ.iqResponseController.GetController(msg);
			if (controller == null) {
				UnityEngine.Debug.LogWarningFormat("Could not find controller for the message (iqcmd: '{0}', json: '{1}')", response.iqcmd, response.json);
				return;
			}
			
			// The payload is passed as IQData, so a payload of any other type arrives as null.
			controller.DataReceived(msg.data as IQData, msg);
		}
		
		
		private void HandleIQError(AServData aCommand) {
			AServIQErrorResponse response = (AServIQErrorResponse)aCommand;
			
			// Only the layerreply part is re-serialized here, whereas the iq case serializes the
			// whole response.
			string layerReplyJson = JsonConvert.SerializeObject(response.layerreply, Formatting.None);
			IQSingleMessage msg = this.IQ.iqResponseController.GetMessage(layerReplyJson);
			
			IServerController controller = this.IQ.iqResponseController.GetController(msg);
			
			controller.DataReceived(msg.data as IQData, msg);
		}
	}
}
