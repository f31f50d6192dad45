using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The program as the player starts it (scene table, Bootstrap) against the stand-in server on
	/// free loopback ports, run until the lobby is shown. Shared by the job tests of the collection.
	/// </summary>
	public class ProgramFixture : IDisposable
	{
		public ProgramFixture()
		{
			int port = FreePort(), httpPort = FreePort();
			GameServerHost.Start(port, httpPort);
			GameServerHost.StepMs = 20;
			// The jobs' tests read the lines the program logs as it gets them: a plain link (IQLayerTests has the encrypted one).
			GameServerHost.CryptKey = 0;
			Environment.SetEnvironmentVariable("ASERV_URL", "ws://127.0.0.1:" + port);
			Environment.SetEnvironmentVariable("IQ_API_URL", "http://127.0.0.1:" + httpPort + "/");
			UnityHost.Reset();
			PlayerPrefs.DeleteAll();
			Loom.Initialize();
			Program.AddScenes();
			UnityHost.Start("Bootstrap");
			Assert.True(RunUntil(() => Launcher.LauncherDone && LobbyUIController.Instance != null && LobbyUIController.Instance.LobbyCanvas.enabled, 60), "the lobby was not reached");
		}

		public static PokerIQLogic Logic { get { return PokerIQLogic.Instance; } }

		/// <summary>Runs frames until the condition holds or the time (real seconds) runs out.</summary>
		public bool RunUntil(Func<bool> aCondition, double aSeconds = 15)
		{
			var clock = Stopwatch.StartNew();
			while (!aCondition())
			{
				if (clock.Elapsed.TotalSeconds > aSeconds) return false;
				UnityHost.RunFrame();
				Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>The dialog shown now, or null.</summary>
		public static IPokerDialog CurrentDialog
		{
			get { return DialogUIController.Instance.Actual == null ? null : DialogUIController.Instance.Actual.CurrentDialog; }
		}

		/// <summary>Closes the shown dialog and each one queued behind it, as the player would; false if one stays open.</summary>
		public bool CloseDialogs(double aSeconds = 15)
		{
			return RunUntil(() =>
			{
				if (DialogManager.CurrentDialog != null)
					DialogManager.CurrentDialog.HideDialog();
				return DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.None;
			}, aSeconds);
		}

		/// <summary>Runs aAction while standard output is captured; returns what was written.</summary>
		public static string CaptureOutput(Action aAction)
		{
			TextWriter original = Console.Out;
			var captured = new StringWriter();
			Console.SetOut(TextWriter.Synchronized(captured));
			try
			{
				aAction();
			}
			finally
			{
				Console.SetOut(original);
				original.Write(captured.ToString());
			}
			return captured.ToString();
		}

		/// <summary>Runs frames for a while (real seconds), e.g. to see that nothing more comes.</summary>
		public void Run(double aSeconds)
		{
			RunUntil(() => false, aSeconds);
		}

		internal static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			PokerIQLogic.Instance.Disconnect();
			GameServerHost.Stop();
			UnityHost.Reset();
		}
	}

	[CollectionDefinition("Program")]
	public class ProgramCollection : ICollectionFixture<ProgramFixture>
	{
	}
}
