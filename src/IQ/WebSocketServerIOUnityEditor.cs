/*
 * Talks to the game server over a WebSocket driven by Loom coroutines, exchanging
 * newline-terminated JSON text. One coroutine connects and marks the link open, while another
 * polls the socket every frame. The polling coroutine passes received text to HandleOnMessage and
 * reports the first error through HandleOnError to the authentication model. Received text is
 * buffered in sb and split at newlines, or only buffered while EnableMessageHandlers is false. A
 * request made before a client exists is held while a connection starts, and it goes out when
 * authentication succeeds.
 */
using System;
using System.Collections;
using SELRANEX;
using IQ.JSON;
using Newtonsoft.Json;
using UnityEngine;
using WebSocketSharp;
using System.Text;

#pragma warning disable 0219

#pragma warning disable 0067

namespace IQ {
    public class WebSocketServerIOUnityEditor : ServerIO {
        private const string address = "wss://gamed.gameserver.example";
        private const int port = 4278;

        private WebSocket client;
		private Crypt _crypt;

        private Message pendingMessage;

        private IQFront _iq;
        private AServResponseConverter _responseConverter;

		/// <summary>
		/// Set only by HandleOnOpen, and cleared on error, close or CloseConnection. IsOnline
		/// reports this flag, not the socket state.
		/// </summary>
		private bool _connected;
        
        private bool _enableMessageHandlers;

        /// <summary>
        /// Holds received text not yet ended by a newline, plus all received text while message
        /// handlers are disabled.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        public WebSocketServerIOUnityEditor(IQFront aIQ) {
            SELRANEX.Debug.Log("Creating WebSocketServerIOUnityEditor");
            _iq = aIQ;
            IQ.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
            _responseConverter = new AServResponseConverter();
            EnableMessageHandlers = true;
        }

        public Action<bool> ServerConnectedEvent { get; set; }

        private void HandleAuthenticatedEvent(bool authenticated) {
            if (authenticated) {
                ((WebSocketServerIOUnityEditor)IQ.server).FlushPendingMessage();
            }
        }


        public IQFront IQ {
            get { return _iq; }
        }

        public bool EnableMessageHandlers {
            get {
                return _enableMessageHandlers;
            }
            set {
                _enableMessageHandlers = value;
                // Passing an empty string replays whatever was buffered while handlers were
                // disabled. In the constructor the buffer is still empty.
                if (value) HandleOnMessage(string.Empty);
            }
        }

		public bool IsOnline {
			get {
				return _connected;
			}
		}

        public void MakeRequest(Message aMessage) {
            // Only the client's existence is checked. Once a client object exists, messages go
            // straight to Send whether or not HandleOnOpen has run.
            if (client == null) {
                SELRANEX.Debug.Log("Pending message send until client has been initialized, initializing now");
                pendingMessage = aMessage;
                StartClient();
            } else {
                Send(aMessage);
            }
        }

		public void CloseConnection() {
			// Close current connection
            SELRANEX.Debug.Log("[WebSocketServerIOUnityEditor.CloseConnection()]");
            // Dropping the pending message and nulling the client ends the HandleReceive loop on
            // its next pass. Because _connected is already false, the error that loop raises is
            // logged and ignored.
            pendingMessage = null;

            if (client != null) {
                client.Close();
            }
			_connected = false;
			client = null;
        }
		
        public void FlushPendingMessage() {
            if (pendingMessage != null) {
                SELRANEX.Debug.LogFormat("Flushing pending message (message: {0})", pendingMessage.ToString());
            }
            var message = pendingMessage;
            pendingMessage = null;
            if (message != null) Send(message);
        }

		public void SetEncryption(int aCryptKey) {
			if (aCryptKey > 0) {
				_crypt = new Crypt(aCryptKey);
			} else {
				_crypt = null;
			}
		}

        private void StartClient() {
            // ASERV_URL (e.g. ws://127.0.0.1:4278) points the client at another server.
            var url = Environment.GetEnvironmentVariable("ASERV_URL") ?? address + ":" + port;
            SELRANEX.Debug.LogFormat("Connecting to {0}", url);
            try {
                client = new WebSocket(new Uri(url));
                // Both coroutines start together, so HandleReceive polls while the connection is
                // still being made.
                Loom.Current.StartCoroutine(Connect());
			    Loom.Current.StartCoroutine(HandleReceive());								
            } catch (Exception e) {
                SELRANEX.Debug.Log(e.ToString());
            }
        }
        IEnumerator Connect() {
            yield return Loom.Current.StartCoroutine(client.Connect());
            // Runs once the connect coroutine finishes, with no check of its outcome; errors show
            // up through client.error in HandleReceive.
            HandleOnOpen();
        }

        IEnumerator HandleReceive() {
            while(client != null) {
                string reply = client.RecvString();
                if (reply != null) {
                    HandleOnMessage(reply);
                }
                // After reading at most one string per frame, any error ends the loop and is
                // reported once.
                if (client == null || client.error != null) {
                    if (client == null) {
                        HandleOnError("Client disappeared");
                    } else {
                        HandleOnError(client.error);
                    }
                    yield break;
                }
                yield return null;
            }
            SELRANEX.Debug.LogWarning("HandleReceive: Lost client. Stop receiving.");
            // Reached when the client is nulled between frames, as CloseConnection does.
            HandleOnError("Lost client");

        }

        private void HandleOnError(string aError) {
            // Only the first error on a live connection reports a disconnect, with code -1000.
            // Later errors, and errors after a close, are only logged.
            if (!_connected || client == null) {
                SELRANEX.Debug.LogWarningFormat("Received error on already closed socket. Ignoring (error: {0})", aError);
                return;
            }

            SELRANEX.Debug.LogErrorFormat("Error: {0}", aError);
            _connected = false;
			IQ.authenticationModel.Disconnected(-1000, "Socket closed", aError, true);
		}						


		private void HandleOnClose(object sender, CloseEventArgs e) {
			_connected = false;
			// The flag is cleared at once, but the disconnect is reported on the main thread.
			Loom.QueueOnMainThread (() => {				
				SELRANEX.Debug.Log ("Closed connection");
                IQ.authenticationModel.Disconnected(e.Code, "Socket closed", e.Reason, true);
            });
		}



        private void HandleOnMessage(string aResponse) {
            sb.Append(aResponse);
            // While handlers are disabled, text is only appended; the next enable processes all of
            // it.
            if (!EnableMessageHandlers) {
                SELRANEX.Debug.LogFormat("Buffering message: '{0}'", aResponse);
                return;
            }
            var startIndex = 0;
            // Example: sb holds "x" and "y\nz\nw" arrives. The frames "xy" and "z" are handled,
            // and "w" is kept for the next message.
            while (sb.ToString().IndexOf("\n", startIndex) != -1) {
                var index = sb.ToString().IndexOf("\n", startIndex);
                string parsedMessage = sb.ToString().Substring(startIndex, index-startIndex);
                try {
                    HandleResponse(parsedMessage);
                } catch (UnhandledCommandException e) {
                    SELRANEX.Debug.LogError("Handle response failed: " + e.ToString());
                }
                startIndex = index+1;
            }
            var remainingString = new StringBuilder();
            remainingString.Append(sb.ToString().Substring(startIndex));
            sb = remainingString;
        }

        private void HandleOnOpen() {
            SELRANEX.Debug.LogFormat("WebSocketServerIOUnityEditor::HandleOnOpen");
			_connected = true;

            if (ServerConnectedEvent != null)
                ServerConnectedEvent.Invoke(true);
        }

        private void Send(Message aMessage) {
            string s;
            // These IQ message types go through the AServ converter; other messages use default
            // JSON.NET serialization.
            if (aMessage.GetType() == typeof(IQMessage) || aMessage.GetType() == typeof(IQSingleMessage) ||
                aMessage.GetType() == typeof(IQListMessage<>) || aMessage.GetType() == typeof(IQSingleMessageHTTPRequest)) {
                SELRANEX.Debug.LogFormat("It seems we're talking to AServ with IQ message. Serializing the message with our special AServ JSON converter (type: {0}).", aMessage.GetType());
                s = JsonConvert.SerializeObject(aMessage, _responseConverter);
            } else {
                s = JsonConvert.SerializeObject(aMessage);
            }
			s = s + "\n";
            Send(s);
        }

        private void Send(string aString) {
            SELRANEX.Debug.LogDebugFormat(" (len:{0}) ==> {1}", aString.Length, aString);
			// Encryption happens after the newline is appended. Crypt keeps characters below 32,
			// so the delimiter survives.
			if (_crypt != null) {
				aString = _crypt.encrypt(aString);
			}
            var bytes = Encoding.UTF8.GetBytes(aString);
            // With no client, the data is dropped after an error is logged.
            if (client == null) {
                SELRANEX.Debug.LogErrorFormat("Client disappeared. Can't send (data: {0})", aString);
                return;
            }
			client.Send(bytes);
        }

        private void HandleResponse(string aResponse) {
            SELRANEX.Debug.LogDebugFormat(" (len:{0}) <== {1}", aResponse.Length, aResponse);
			var responseString = aResponse;
			if (_crypt != null) {
				responseString = _crypt.decrypt (responseString);
			}
            var responseController = this.IQ.aservResponseController;
            AServMessage m = responseController.GetMessage(responseString);
            var controller = responseController.GetController(m);
			controller.DataReceived(m.data as AServData, m);
        }
    }
}

#pragma warning restore 0219
#pragma warning restore 0067
