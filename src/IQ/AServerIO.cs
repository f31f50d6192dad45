/*
 * Talks to the game server over a raw TCP socket, one newline-terminated JSON message per line. A
 * request made while offline is held in a single pending slot while a connection is started, and
 * that message is sent only once the authentication model reports success. Received bytes arrive
 * on socket callbacks but are processed on the main thread through Loom. There they are split at
 * each newline, decrypted when a crypt key is set, and routed through the response controller to
 * the matching server controller.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;
using SELRANEX;
using UnityEngine;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;

namespace IQ {
	public class AServerIO : ServerIO {
		private const int port = 4277;
		private const string address = "java.gameserver.example";
		private Socket client;

        private const int BufferSize = 8192;
		private byte[] buffer = new byte[BufferSize];
		/// <summary>
		/// Collects the characters of the line still being received, across reads, until its
		/// newline arrives.
		/// </summary>
		private StringBuilder sb = new StringBuilder();
		private Crypt _crypt;

		/// <summary>
		/// Holds one message only; a second request made while offline replaces the first.
		/// </summary>
		private Message pendingMessage;
		
        private IQFront _iq;
        private AServResponseConverter _responseConverter;

        private bool _enableMessageHandlers;

        private ManualResetEvent connectDone = new ManualResetEvent(false);

        public AServerIO(IQFront aIQ) {
            SELRANEX.Debug.Log("Creating AServerIO");
            _iq = aIQ;
            IQ.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
            _responseConverter = new AServResponseConverter();
            EnableMessageHandlers = true;
        }
        public Action<bool> ServerConnectedEvent { get; set; }

        /// <summary>
        /// Flushes through IQ.server rather than this instance, so it relies on that server being
        /// an AServerIO.
        /// </summary>
        private void HandleAuthenticatedEvent(bool authenticated) {
           if (authenticated) {
                ((AServerIO)IQ.server).FlushPendingMessage();
            }
        }

        public IQFront IQ {
            get { return _iq; }
        }

        public bool EnableMessageHandlers {
            get {
                return _enableMessageHandlers;
            }
            // Setting this to true queues a ReceiveCallback with no async result. Any exception
            // from it is caught and logged inside the callback.
            set {
                SELRANEX.Debug.LogWarning("Buffering is not supported on AServerIO");
                _enableMessageHandlers = value;
                if (value) ReceiveCallback(null);
            }
        }

		public bool IsOnline {
			get {
				return client != null && client.Connected;
			}
		}

        public void MakeRequest(Message aMessage) {
			if (client == null || !client.Connected) {
				// The message is not sent on connect; it waits for FlushPendingMessage, which the
				// authentication handler calls.
				pendingMessage = aMessage;
				StartClient ();
			} else {
				Send (aMessage);
			}
        }

		public void CloseConnection() {
            if (client == null) return;
            client.Shutdown(SocketShutdown.Both);
            client.Close();
        }
		
        public void FlushPendingMessage() {
			var message = pendingMessage;
			pendingMessage = null;
			if (message != null) Send (message);
		}

		/// <summary>
		/// A positive key starts a new Crypt whose message ids begin again at 1. Zero or a negative
		/// key turns encryption off.
		/// </summary>
		public void SetEncryption(int aCryptKey) {
			if (aCryptKey > 0) {
				_crypt = new Crypt(aCryptKey);
			} else {
				_crypt = null;
			}
		}

		private void StartClient() {
            SELRANEX.Debug.LogFormat("Connecting to {0}:{1}", address, port);
			try {
                IPHostEntry ipHostInfo = Dns.GetHostEntry(address);
                IPAddress ipAddress = ipHostInfo.AddressList[0];
                IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);
                // Create a TCP/IP socket.
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Connect to the remote endpoint.
                connectDone.Reset();
                client.BeginConnect(remoteEP, new AsyncCallback(ConnectCallback), client);
                // Blocks the calling thread until ConnectCallback signals, which it does on both
                // success and failure.
                connectDone.WaitOne();
                // A failed connect ends here quietly, and any pending message stays held.
                if (!client.Connected) return;

                // Listeners hear of the connection before the first receive is started.
                if(ServerConnectedEvent != null)
                    ServerConnectedEvent.Invoke(true);

                client.BeginReceive(buffer, 0, BufferSize, 0, new AsyncCallback(ReceiveCallback), null);
			} catch (Exception e) {
                Debug.Log(e.ToString());
            }
		}

        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                client.EndConnect(ar);

                Debug.Log(string.Format("Socket connected to {0}", client.RemoteEndPoint.ToString()));

                // Signal that the connection has been made.
                connectDone.Set();
            }
            catch (Exception e)
            {
                // Signalled in the failure path too, so StartClient never waits forever on a
                // connect that threw.
                connectDone.Set();
                Debug.Log(e.ToString());
            }
        }

		/// <summary>
		/// Everything, EndReceive included, runs on the main thread via Loom, and bytes are decoded
		/// as ASCII. Each newline hands the collected line to HandleResponse, and any text after
		/// the last newline stays in sb for the next read.
		/// </summary>
		private void ReceiveCallback( IAsyncResult ar ) {
			Loom.QueueOnMainThread( () =>{
				try {
					var received = client.EndReceive(ar);
                    if (received > 0) {
						string receivedResult = Encoding.ASCII.GetString(buffer, 0, received);
                        var receivedChars = receivedResult.ToCharArray();

                        foreach (var receivedChar in receivedChars)
                        {
                            if (receivedChar == '\n')
                            {
                                try {
                                    HandleResponse(sb.ToString());
                                } catch (System.Exception e) {
                                    // A failing message is logged and skipped, so later lines in
                                    // the same read are still handled.
                                    Debug.Log(e.ToString());
                                }
                                sb = new StringBuilder();
                                buffer = new byte[BufferSize];
                            }
                            else
                            {
                                sb.Append(receivedChar);
                            }
                        }

                        // Receiving is re-armed only after a non-empty read; a zero-byte read,
                        // meaning the peer closed, stops the loop.
                        client.BeginReceive(buffer, 0, BufferSize, 0, new AsyncCallback(ReceiveCallback), null);
                    }
					else {
						Debug.LogWarning("received nothing");
					}
				}
				catch (System.Exception e) {
					Debug.Log(e.ToString());
				}
			});
		}

        private void Send(Message aMessage)
        {
			var s = JsonConvert.SerializeObject(aMessage, _responseConverter);
			// The newline is the frame delimiter. It survives encryption because Crypt leaves
			// characters below 32 unchanged.
			s = s + "\n";
            Send(s);
        }

		private void Send(string aString) {
			Debug.Log(" ===> Send:"+ aString);
			if (_crypt != null) {
				aString = _crypt.encrypt(aString);
				Debug.Log ("Send crypted:" + aString);
			}
            var bytes = Encoding.UTF8.GetBytes(aString);
            client.BeginSend(bytes, 0, bytes.Length, 0, new AsyncCallback(SendCallback), client);
        }

        private void SendCallback(IAsyncResult ar)
        {
            try
            {
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        private void HandleResponse(string aResponse) {
			var responseString = aResponse;
			Debug.Log(" <--- Full response: '" + responseString + "'");
            // Empty lines, such as two newlines in a row, are dropped before decryption and
            // parsing.
            if (string.IsNullOrEmpty(aResponse))
            {
                Debug.LogWarning("Received empty response from server. Ignoring message.");
                return;
            }
			if (_crypt != null) {
				responseString = _crypt.decrypt (responseString);
				Debug.Log ("Decrypted response:" + responseString);
			}
            var responseController = this.IQ.aservResponseController;
            AServMessage m = responseController.GetMessage(responseString);
            // GetController throws for unknown message types, and that exception reaches the catch
            // in ReceiveCallback.
            var controller = responseController.GetController(m);
            controller.DataReceived(m.data as AServData, m);
        }
    }
}
