/*
 * Sends the login command on the user channel. It is built from the Facebook manager's access
 * token and app link, the configured client version, and an optional canvas parameter.
 */
using System.Collections;
using System.Collections.Generic;
using SELRANEX;
using IQ.JSON;
using Facebook.Unity;

namespace IQ {
	public class AServAuthenticationManager : AuthenticationManager {
		public AServAuthenticationManager(IQFront aIQ) : base(aIQ) {
			
		}
		
		public override void RequestAuth(bool aIsRefresh = false, IList<IQSingleMessage> aInclude = null) {
			AServLoginRequest cmd = new AServLoginRequest();
			cmd.accesstoken = this.IQ.facebookManager.AccessToken;
			cmd.clientversion = int.Parse(Config.CLIENT_VERSION);
			if (this.IQ.canvasParameters == null) {
				cmd.ticket = string.Empty;
			} else {
				// On a miss, TryGetValue sets the out field to null, so the empty string has to be
				// set again.
				if (!this.IQ.canvasParameters.TryGetValue("ticket", out cmd.ticket)) {
					cmd.ticket = string.Empty;
				}					
			}

			cmd.referrer = this.IQ.facebookManager.AppLink;
			cmd.multidataload = new List<string>();
			
			AServMessage msg = new AServMessage("user", cmd);
			this.IQ.MakeRequest(msg);
		}

	}
}
