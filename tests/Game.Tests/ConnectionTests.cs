using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IQ;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Game.Tests
{
	// Connection events from the stand-in server's developer commands; each test ends logged in, in the lobby.
	[Collection("Program")]
	[TestCaseOrderer("Game.Tests.AnotherDeviceLastOrderer", "Game.Tests")]
	public class ConnectionTests
	{
		readonly ProgramFixture _program;

		public ConnectionTests(ProgramFixture aProgram)
		{
			_program = aProgram;
			Assert.True(BackInLobby(), State());
		}

		static IQFront Front { get { return ProgramFixture.Logic.IQFront; } }

		/// <summary>Runs until logged in, in the lobby, closing what dialogs are open (e.g. the lobby's random offer) as the player would.</summary>
		bool BackInLobby(double aSeconds = 20)
		{
			return _program.RunUntil(() => Front.server.IsOnline && Front.authenticationModel.Authenticated && StateEngine.CurrentState == StateEngine.LOBBY, aSeconds)
				&& _program.CloseDialogs(10);
		}

		static string State()
		{
			return string.Format("online {0}, authenticated {1}, state {2}, dialog {3}", Front.server.IsOnline, Front.authenticationModel.Authenticated, StateEngine.CurrentState, DialogManager.CurrentDialogType);
		}

		/// <summary>Runs the program while its log (what it sends and receives) is kept.</summary>
		static string Logged(Func<Func<string>, bool> aRun)
		{
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			Func<string> text = () => { lock (Console.Out) return log.ToString(); };
			try
			{
				Assert.True(aRun(text), "timed out; the program logged: " + string.Join("\n", text().Split('\n').Where(l => l.Contains("==>") || l.Contains("<==")).TakeLast(12)));
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}

		[Fact]
		public void ServerPingIsAnsweredWithPong()
		{
			string log = Logged(aLog =>
			{
				ProgramFixture.Logic.GameController.DevCmd("ping");
				return _program.RunUntil(() => aLog().Contains("==> {\"type\":\"conn\",\"data\":{\"cmd\":\"pong\"}"), 10);
			});
			Assert.Contains("<== {\"type\":\"conn\",\"data\":{\"cmd\":\"ping\"}", log);
			Assert.True(BackInLobby(), State());
		}

		[Fact]
		public void RestartWarningShowsItsDialogUntilClosed()
		{
			ProgramFixture.Logic.GameController.DevCmd("restartwarning");
			Assert.True(_program.RunUntil(() => DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.ServerRestartWarning, 10));

			var dialog = UnityEngine.Object.FindObjectOfType<ServerRestartWarningDialog>();
			Assert.True(_program.RunUntil(() => { dialog.CloseButtonClicked(); return DialogManager.CurrentDialog != (IPokerDialog)dialog; }, 10), State());
			Assert.True(BackInLobby(), State());
		}

		[Fact]
		public void InvalidAccessTokenLogsInAgainThroughFacebook()
		{
			Front.facebookManager.SetAccessToken("EXPIRED-TOKEN", false);
			string log = Logged(aLog =>
			{
				ProgramFixture.Logic.GameController.DevCmd("disconnect 11");
				return _program.RunUntil(() => !Front.server.IsOnline, 5) && _program.RunUntil(() => aLog().Contains("\"newstatus\":\"lobby\""), 20) && BackInLobby();
			});
			Assert.Contains("\"accesstoken\":\"EXPIRED-TOKEN\"", log);
			Assert.Contains("\"cmd\":\"invalidaccesstoken\"", log);
			Assert.Contains("{\"newtoken\":\"" + Facebook.Unity.FB.TestUserToken + "\",\"cmd\":\"newaccesstoken\"}", log);
			Assert.Contains("\"cmd\":\"statuschange\",\"newstatus\":\"lobby\"", log);
			Assert.Equal(Facebook.Unity.FB.TestUserToken, Front.facebookManager.AccessToken);

			// Any number of invalid logins in one session are recovered: back in the lobby, the retries start anew.
			for (int i = 0; i < 4; i++)
			{
				Logged(aLog =>
				{
					ProgramFixture.Logic.GameController.DevCmd("disconnect 14");
					return _program.RunUntil(() => !Front.server.IsOnline, 5) && _program.RunUntil(() => aLog().Contains("\"newstatus\":\"lobby\""), 20) && BackInLobby();
				});
			}
		}

		[Fact]
		public void ServerGoneShowsFixingErrorUntilItIsBack()
		{
			// A recovery still running (its retry waits up to 5.5 game seconds after an attempt) would take the drop for its own,
			// and a dialog in the lobby would stand in front of FixingError: online that long first, with no dialog.
			float onlineSince = UnityEngine.Time.time;
			Assert.True(_program.RunUntil(() =>
			{
				if (!Front.server.IsOnline) onlineSince = UnityEngine.Time.time;
				return UnityEngine.Time.time - onlineSince > 5.5f;
			}, 30) && _program.CloseDialogs(), State());
			string url = Environment.GetEnvironmentVariable("ASERV_URL");
			Environment.SetEnvironmentVariable("ASERV_URL", "ws://127.0.0.1:9");
			try
			{
				ProgramFixture.Logic.GameController.DevCmd("iddqd_dropme");
				Assert.True(_program.RunUntil(() => DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.FixingError, 15), State());
			}
			finally
			{
				Environment.SetEnvironmentVariable("ASERV_URL", url);
			}
			Assert.True(_program.RunUntil(() => Front.server.IsOnline && Front.authenticationModel.Authenticated && DialogManager.CurrentDialogType != DialogUIControllerActual.DialogsAvailable.FixingError, 30), State());
			Assert.True(BackInLobby(), State());
		}

		[Fact]
		public void DebugConsoleOptionsAreChosenOnlyWhileItsTriggerIsOn()
		{
			// Five quick clicks on the header's location title switch the debug setting (on from the start) and the console's trigger with it.
			Action switchDebug = () => { for (int i = 0; i < 5; i++) UnityEngine.UnityHost.Call("HeaderUIController.LocationTitleClicked"); };
			switchDebug();
			Assert.Throws<InvalidOperationException>(() => UnityEngine.UnityHost.Call("SROptions.GetTime"));
			switchDebug();
			string log = Logged(aLog =>
			{
				UnityEngine.UnityHost.Call("SROptions.GetTime");
				return _program.RunUntil(() => aLog().Contains("<== {\"type\":\"user\",\"data\":{\"cmd\":\"iq\",\"iqcmd\":\"time\",\"json\":{\"unix_time\":"), 10);
			});
			Assert.Contains("Get Time", log);
			switchDebug();
			Assert.Throws<InvalidOperationException>(() => UnityEngine.UnityHost.Call("SROptions.GetTime"));
			// The title's first click opened the sidebar (the others came while it moved).
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.BOTH);
			Assert.True(BackInLobby(), State());
		}

		/// <summary>
		/// Code 10 is final for the program (it stops handling disconnects: "restart the app"), so it runs last;
		/// the dialog closes when the invalid-auth code makes the program log in again.
		/// </summary>
		[Fact]
		public void DisconnectCodes_AnotherDeviceShowsConnectionError()
		{
			ProgramFixture.Logic.GameController.DevCmd("disconnect 123");
			_program.Run(1);
			Assert.True(BackInLobby(), State());

			ProgramFixture.Logic.GameController.DevCmd("disconnect 10");
			Assert.True(_program.RunUntil(() => DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.ConnectionError, 10));
			var dialog = UnityEngine.Object.FindObjectOfType<ConnectionErrorDialog>();
			Assert.Equal("CODE: 10", dialog.ErrorCodeField.text);
			Assert.Equal("REASON: devcmd", dialog.ErrorReasonField.text);
			Assert.Equal("PLEASE RESTART THE APP", dialog.ContentText.text);

			ProgramFixture.Logic.GameController.DevCmd("disconnect 14");
			Assert.True(_program.RunUntil(() => !Front.server.IsOnline, 5));
			Assert.True(BackInLobby(), State());
		}
	}

	/// <summary>Runs a class's tests by name, ConnectionTests' disconnect-code test after the others (SocialTests: the fortune card's
	/// test before the on-air message's, which reads that card's message).</summary>
	public class AnotherDeviceLastOrderer : ITestCaseOrderer
	{
		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> aTestCases) where TTestCase : ITestCase
		{
			return aTestCases.OrderBy(t => t.TestMethod.Method.Name.StartsWith("DisconnectCodes") ? 1 : 0).ThenBy(t => t.TestMethod.Method.Name);
		}
	}
}
