using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServer;
using IQ;
using Xunit;

namespace Game.Tests
{
	// The back-end layer (IQ/) as PokerIQLogic holds it: routing of AServ lines, IQ replies, errors, the link.
	public class IQLayerTests
	{
		internal static PokerIQLogic Logic()
		{
			IQ.Config.GAME_NAME = "pokerfortunes";	// as Bootstrap.Start sets it before it creates the logic
			// Instance is shared by every test that calls this, so state left on it carries from
			// one test to the next.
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
			// Each pass runs one engine frame and sleeps 2 ms; the default 5000 ms limit is
			// wall-clock time, not game time.
			while (!aDone() && watch.ElapsedMilliseconds < aMilliseconds)
			{
				UnityEngine.UnityHost.RunFrame();
				Thread.Sleep(2);
			}
			// The condition is checked once more after the loop, so one that became true on the
			// last frame still counts as success.
			return aDone();
		}

		[Fact]
		public void IncomingLinesBecomeTheirResponseClassesAndReachTheirControllers()
		{
			IQFrontAServ iq = Logic().IQFront;

			AServMessage welcome = iq.aservResponseController.GetMessage("{\"type\":\"conn\",\"data\":{\"cmd\":\"welcome\",\"connectionid\":\"c7\",\"cryptkey\":0},\"msgnum\":3}");
			Assert.Equal("c7", Assert.IsType<AServWelcomeResponse>(welcome.data).connectionid);
			// msgnum sits beside data in the envelope, so it is read from the message itself, not
			// from the response class.
			Assert.Equal(3, welcome.msgnum);
			Assert.IsType<AServConnController>(iq.aservResponseController.GetController(welcome));

			AServMessage error = iq.aservResponseController.GetMessage("{\"type\":\"error\",\"data\":{\"code\":400,\"reason\":\"bad\"}}");
			Assert.Equal("bad", Assert.IsType<AServErrorResponse>(error.data).reason);
			Assert.IsType<AServErrorController>(iq.aservResponseController.GetController(error));

			Assert.IsType<AServJoinZoneResponse>(iq.aservResponseController.GetMessage("{\"type\":\"user\",\"data\":{\"cmd\":\"JoinZone\",\"success\":true}}").data);
			// A user cmd with no response class of its own falls back to the base AServData rather
			// than failing.
			Assert.Equal(typeof(AServData), iq.aservResponseController.GetMessage("{\"type\":\"user\",\"data\":{\"cmd\":\"nosuchreply\"}}").data.GetType());
		}

		[Fact]
		public void IQRepliesOverAServUpdateTheirModels()
		{
			// A layer of its own: the program's one has its own user already.
			IQFrontAServ iq = new IQFrontAServ();

			Receive(iq, "{\"type\":\"user\",\"data\":{\"cmd\":\"iq\",\"iqcmd\":\"countries\",\"json\":[{\"country\":\"q7\",\"name\":\"Qland\",\"score\":121}]}}");
			Assert.Equal("Qland", iq.countriesModel.GetCountry("q7").name);
			// The reply's score field lands in the country's iq property, 121 here.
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
				// Removed in finally so the shared layer keeps no listener from this test, even
				// when Receive throws.
				iq.errorManager.ErrorEvent -= listener;
			}
			// The listener joins method, code and message, so method scores, error 42 and message
			// no list give exactly this one line.
			Assert.Equal(new[] { "scores 42 no list" }, heard);
		}

		[Fact]
		public void CryptDecryptsWhatItEncryptsForAKeyAboveZero()
		{
			var sender = new Crypt(4711);
			var receiver = new Crypt(4711);
			// The second line mixes non-ASCII characters, including a CJK one, with a space and a
			// tab.
			foreach (string line in new[] { "{\"type\":\"conn\",\"data\":{\"cmd\":\"hello\"}}\n", "\u00e5\u20ac~ \t\u4e2d" })
			{
				string sent = sender.encrypt(line);
				// An encrypted line is digits, a comma and the body; only the part after the first
				// comma is compared with the plain text.
				Assert.NotEqual(line, sent.Substring(sent.IndexOf(',') + 1));
				// A second Crypt with the same key plays the other side, so the round trip does
				// not rest on sharing one instance.
				Assert.Equal(line, receiver.decrypt(sent));
			}
		}

		[Fact]
		public void EncryptedHandshakeAuthenticatesAndSendsThePendingLoginOnce()
		{
			IQFrontAServ iq = Logic().IQFront;
			// The stand-in server with data.json's key: after its welcome both sides encrypt each line.
			int port = ProgramFixture.FreePort();
			GameServerHost.Start(port, ProgramFixture.FreePort());
			string oldUrl = Environment.GetEnvironmentVariable("ASERV_URL");
			Environment.SetEnvironmentVariable("ASERV_URL", "ws://127.0.0.1:" + port);
			try
			{
				string output = ProgramFixture.CaptureOutput(() =>
				{
					UnityEngine.UnityHost.Reset();
					Loom.Initialize();
					iq.Disconnect();
					iq.server.EnableMessageHandlers = true;
					iq.authenticationManager.Authenticate();
					Assert.True(RunUntil(() => iq.authenticationModel.Authenticated), "not authenticated");
					// Running 300 ms more after authentication gives a second login, if one were
					// sent, time to show in the output.
					RunUntil(() => false, 300);
				});
				string[] received = output.Split('\n').Where(l => l.Contains("<== ")).ToArray();
				// The welcome is the first received line and is read before any encryption; each
				// later received line must start with digits and a comma.
				Assert.Contains("\"cmd\":\"welcome\"", received[0]);
				Assert.DoesNotContain("Using uncrypted connection", output);
				Assert.All(received.Skip(1), aLine => Assert.Matches("<== [0-9]+,", aLine));
				Assert.Single(output.Split('\n'), l => l.Contains("==> ") && l.Contains("\"cmd\":\"login\""));
			}
			finally
			{
				iq.Disconnect();
				// Encryption is reset to 0 so the key from this handshake is not carried into
				// later tests on the shared layer.
				iq.server.SetEncryption(0);
				GameServerHost.Stop();
				Environment.SetEnvironmentVariable("ASERV_URL", oldUrl);
			}
		}
	}
}
