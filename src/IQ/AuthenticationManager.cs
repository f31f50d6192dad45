/*
 * Base for login handling. Authenticate clears the model's salt and then calls the subclass's
 * RequestAuth to send the actual login. From construction on, it listens to the error manager. For
 * errors on the auth method only, it raises either the invalid-token event or the auth-failed
 * event. The Fire methods let the server controllers raise the reconnect and token events, and
 * each does nothing when no listener is attached.
 */
using System;
using System.Collections.Generic;
using SELRANEX;
using IQ.JSON;

namespace IQ {
	public abstract class AuthenticationManager : ServerController {
		/// <summary>
		/// Disconnect codes the server warns with; 10 is the one PokerErrorManager knows as a login
		/// from another device, 13 and 14 (AServConnController) follow them.
		/// </summary>
		public enum WarningCodes {
			ANOTHER_CLIENT_LOGGED_IN = 10,
			GAME_TIMEOUT = 11,
			RESTART = 12
		}

		public event Action InvalidAccessTokenEvent;
		public event Action ReconnectFailedEvent;
		public event Action ReconnectSuccessEvent;
		public event IQErrorController.ErrorDelegate AuthFailedEvent;
		
		protected AuthenticationManager(IQFront aIQ) : base(aIQ) {
			this.IQ.errorManager.ErrorEvent += new ErrorManager.ErrorDelegate(HandleErrorEvent);
		}

		private void HandleErrorEvent(string aMethod, int aError, string aMessage) {
			if (aMethod != "auth") {
				return;
			}

			if (aError == 3012) {
				// INVALID_ACCESS_TOKEN_FOR_LOGIN
				FireInvalidAccessTokenEvent();
			} else {
				if (AuthFailedEvent != null) {
					// Other auth errors go to listeners with the method, code and message, and the
					// fourth argument is null.
					AuthFailedEvent(aMethod, aError, aMessage, null);
				}
			}
		}

		public void Authenticate(bool aIsRefresh = false, IList<IQSingleMessage> aInclude = null) {
			this.IQ.authenticationModel.Salt = string.Empty;
			
			RequestAuth(aIsRefresh, aInclude);
		}
		
		public abstract void RequestAuth(bool aIsRefresh = false, IList<IQSingleMessage> aInclude = null);
		
		public void FireInvalidAccessTokenEvent() {
			if (InvalidAccessTokenEvent != null) {
				InvalidAccessTokenEvent();
			}
		}
		
		public void FireReconnectFailedEvent() {
			if (ReconnectFailedEvent != null) {
				ReconnectFailedEvent();
			}
		}
		
		public void FireReconnectSuccessEvent() {
			if (ReconnectSuccessEvent != null) {
				ReconnectSuccessEvent();
			}
		}
	}
}
