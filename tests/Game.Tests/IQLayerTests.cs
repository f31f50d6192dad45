using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IQ;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace Game.Tests
{
	// The back-end layer (IQ/) as PokerIQLogic holds it: routing of AServ lines, IQ replies, errors, the link.
	public class IQLayerTests
	{
		internal static PokerIQLogic Logic()
		{
			IQ.Config.GAME_NAME = "pokerfortunes";	// as Bootstrap.Start sets it before it creates the logic
			return PokerIQLogic.Instance;
		}

		// What WebSocketServerIOUnityEditor.HandleResponse does with one received line.
		internal static void Receive(IQFront aIQ, string aLine)
		{
			AServMessage m = aIQ.aservResponseController.GetMessage(aLine);
			aIQ.aservResponseController.GetController(m).DataReceived(m.data, m);
		}

		internal static bool RunUntil(Func<bool> aDone, int aMilliseconds = 5000)
		{
			var watch = Stopwatch.StartNew();
			while (!aDone() && watch.ElapsedMilliseconds < aMilliseconds)
			{
				UnityEngine.UnityHost.RunFrame();
				Thread.Sleep(2);
			}
			return aDone();
		}

		[Fact]
		public void IncomingLinesBecomeTheirResponseClassesAndReachTheirControllers()
		{
			IQFrontAServ iq = Logic().IQFront;

			AServMessage welcome = iq.aservResponseController.GetMessage("{\"type\":\"conn\",\"data\":{\"cmd\":\"welcome\",\"connectionid\":\"c7\",\"cryptkey\":0},\"msgnum\":3}");
			Assert.Equal("c7", Assert.IsType<AServWelcomeResponse>(welcome.data).connectionid);
			Assert.Equal(3, welcome.msgnum);
			Assert.IsType<AServConnController>(iq.aservResponseController.GetController(welcome));

			AServMessage error = iq.aservResponseController.GetMessage("{\"type\":\"error\",\"data\":{\"code\":400,\"reason\":\"bad\"}}");
			Assert.Equal("bad", Assert.IsType<AServErrorResponse>(error.data).reason);
			Assert.IsType<AServErrorController>(iq.aservResponseController.GetController(error));

			Assert.IsType<AServJoinZoneResponse>(iq.aservResponseController.GetMessage("{\"type\":\"user\",\"data\":{\"cmd\":\"JoinZone\",\"success\":true}}").data);
			Assert.Equal(typeof(AServData), iq.aservResponseController.GetMessage("{\"type\":\"user\",\"data\":{\"cmd\":\"nosuchreply\"}}").data.GetType());
		}

		[Fact]
		public void IQRepliesOverAServUpdateTheirModels()
		{
			// A layer of its own: the program's one has its own user already.
			IQFrontAServ iq = new IQFrontAServ();

			Receive(iq, "{\"type\":\"user\",\"data\":{\"cmd\":\"iq\",\"iqcmd\":\"countries\",\"json\":[{\"country\":\"q7\",\"name\":\"Qland\",\"score\":121}]}}");
			Assert.Equal("Qland", iq.countriesModel.GetCountry("q7").name);
			Assert.Equal(121, iq.countriesModel.GetCountry("q7").iq);

			Receive(iq, "{\"type\":\"user\",\"data\":{\"cmd\":\"iq\",\"iqcmd\":\"user\",\"json\":{\"id\":97101,\"first_name\":\"Ann\"}}}");
			Assert.Equal(97101, iq.playersModel.GetOwnUser().id);
			Assert.Equal("Ann", iq.playersModel.GetOwnUser().firstName);

			Receive(iq, "{\"type\":\"user\",\"data\":{\"cmd\":\"iq\",\"iqcmd\":\"scores\",\"json\":[{\"type\":\"world\",\"related_to_rank\":true,\"list\":[{\"id\":97102,\"first_name\":\"Bo\"}]}]}}");
			Assert.Equal(new[] { 97102 }, iq.scoreModel.GetWorldScores().Select(p => p.id).ToArray());
		}

		[Fact]
		public void IQErrorReachesErrorManagerSubscribers()
		{
			IQFrontAServ iq = Logic().IQFront;
			var heard = new List<string>();
			ErrorManager.ErrorDelegate listener = (aMethod, aCode, aMessage) => heard.Add(aMethod + " " + aCode + " " + aMessage);
			iq.errorManager.ErrorEvent += listener;
			try
			{
				Receive(iq, "{\"type\":\"user\",\"data\":{\"cmd\":\"iqerror\",\"layerreply\":{\"method\":\"scores\",\"error\":42,\"message\":\"no list\"}}}");
			}
			finally
			{
				iq.errorManager.ErrorEvent -= listener;
			}
			Assert.Equal(new[] { "scores 42 no list" }, heard);
		}

		[Fact]
		public void CryptDecryptsWhatItEncryptsForAKeyAboveZero()
		{
			var sender = new Crypt(4711);
			var receiver = new Crypt(4711);
			foreach (string line in new[] { "{\"type\":\"conn\",\"data\":{\"cmd\":\"hello\"}}\n", "\u00e5\u20ac~ \t\u4e2d" })
			{
				string sent = sender.encrypt(line);
				Assert.NotEqual(line, sent.Substring(sent.IndexOf(',') + 1));
				Assert.Equal(line, receiver.decrypt(sent));
			}
		}

		[Fact]
		public void EncryptedHandshakeAuthenticatesAndSendsThePendingLoginOnce()
		{
			IQFrontAServ iq = Logic().IQFront;
			using (var aserv = new AServStandIn(iq, 2718))
			{
				aserv.Connect();

				Assert.True(RunUntil(() => aserv.Count("login") > 0), "no login; the server got: " + aserv.Cmds());
				Assert.True(iq.authenticationModel.Authenticated);
				RunUntil(() => false, 300);
				Assert.StartsWith("hello setenv joinzone login", aserv.Cmds());
				Assert.Equal(1, aserv.Count("login"));
				Assert.All(aserv.Raw.Skip(1), aLine => Assert.Matches("^[0-9]+,", aLine));
			}
		}

		// A loopback game server: newline-ended JSON lines, answers the handshake (or Reply), records what the client sent.
		internal sealed class AServStandIn : IDisposable
		{
			readonly IQFrontAServ _iq;
			readonly WebSocketServer _server;
			readonly string _oldUrl;
			readonly Crypt _crypt;
			bool _welcomed;

			public readonly List<string> Raw = new List<string>();
			public readonly List<JObject> Lines = new List<JObject>();
			public Func<string, string[]> Reply;

			public AServStandIn(IQFrontAServ aIQ, int aCryptKey = 0)
			{
				_iq = aIQ;
				_crypt = aCryptKey > 0 ? new Crypt(aCryptKey) : null;
				Reply = aCmd => Handshake(aCmd, aCryptKey);
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				_server = new WebSocketServer(IPAddress.Loopback, port);
				_server.AddWebSocketService<Session>("/", () => new Session(this));
				_server.Start();
				_oldUrl = Environment.GetEnvironmentVariable("ASERV_URL");
				Environment.SetEnvironmentVariable("ASERV_URL", "ws://127.0.0.1:" + port);
			}

			static string[] Handshake(string aCmd, int aCryptKey)
			{
				switch (aCmd)
				{
					case "hello": return new[] { "{\"type\":\"conn\",\"data\":{\"cmd\":\"welcome\",\"connectionid\":\"c1\",\"cryptkey\":" + aCryptKey + "}}" };
					case "setenv": return new[] { "{\"type\":\"user\",\"data\":{\"cmd\":\"setenv\"}}" };
					case "joinzone": return new[] { "{\"type\":\"user\",\"data\":{\"cmd\":\"joinzone\",\"success\":true}}" };
					default: return new string[0];
				}
			}

			// A fresh link as the program makes one: drop the old one, then log in (the login waits for the handshake).
			public void Connect()
			{
				UnityEngine.UnityHost.Reset();
				Loom.Initialize();
				_iq.Disconnect();
				_iq.server.EnableMessageHandlers = true;
				_iq.authenticationManager.Authenticate();
			}

			public int Count(string aCmd)
			{
				lock (Lines)
					return Lines.Count(l => (string)l["data"]["cmd"] == aCmd);
			}

			public string Cmds()
			{
				lock (Lines)
					return string.Join(" ", Lines.Select(l => (string)l["data"]["cmd"]));
			}

			public void Dispose()
			{
				_iq.Disconnect();
				_iq.server.SetEncryption(0);
				_server.Stop();
				Environment.SetEnvironmentVariable("ASERV_URL", _oldUrl);
			}

			void Handle(WebSocketBehavior aSession, string aRaw)
			{
				string[] replies;
				lock (Lines)
				{
					Raw.Add(aRaw);
					JObject line = JObject.Parse(_welcomed && _crypt != null ? _crypt.decrypt(aRaw) : aRaw);
					Lines.Add(line);
					replies = Reply((string)line["data"]["cmd"]);
				}
				foreach (string reply in replies)
					((Session)aSession).SendLine(_welcomed && _crypt != null ? _crypt.encrypt(reply) : reply);
				_welcomed = true;
			}

			sealed class Session : WebSocketBehavior
			{
				readonly AServStandIn _owner;
				readonly StringBuilder _received = new StringBuilder();

				public Session(AServStandIn aOwner)
				{
					_owner = aOwner;
				}

				public void SendLine(string aLine)
				{
					Send(Encoding.UTF8.GetBytes(aLine + "\n"));
				}

				protected override void OnMessage(MessageEventArgs e)
				{
					_received.Append(e.IsBinary ? Encoding.UTF8.GetString(e.RawData) : e.Data);
					int end;
					while ((end = _received.ToString().IndexOf('\n')) >= 0)
					{
						string line = _received.ToString(0, end);
						_received.Remove(0, end + 1);
						_owner.Handle(this, line);
					}
				}
			}
		}
	}
}
