using System;
using System.IO;
using System.Text.RegularExpressions;
using IQ;
using MyGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	// The IQ example as the player starts it: its scene from the scene table, keys for the calls, replies from the stand-in back end over HTTP and the websocket.
	[Collection("Program")]
	public class IQExampleTests
	{
		readonly ProgramFixture _program;

		public IQExampleTests(ProgramFixture aProgram)
		{
			_program = aProgram;
		}

		/// <summary>Loads the example's scene beside the game with aToken stored and runs aTest with the output so far; then removes the example and restores what it changed.</summary>
		void WithExample(string aToken, Action<Func<string>> aTest)
		{
			string appID = Config.APP_ID;
			IFacebookManager facebook = ProgramFixture.Logic.IQFront.facebookManager;
			string token = facebook.AccessToken;
			bool longLived = facebook.IsAccessTokenLongLived;
			facebook.SetAccessToken(aToken, false);
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				SceneManager.LoadScene("IQExample", LoadSceneMode.Additive);
				aTest(() => { lock (Console.Out) return output.ToString(); });
			}
			finally
			{
				Console.SetOut(console);
				UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<IQExample>().gameObject);
				facebook.SetAccessToken(token, longLived);
				Config.APP_ID = appID;
				_program.Run(0.2);
			}
		}

		bool Shown(Func<string> aOutput, string aText)
		{
			return _program.RunUntil(() => aOutput().Contains(aText), 10);
		}

		[Fact]
		public void ExampleAuthenticatesOverHttpAndShowsTheServerTimeOnKeyT()
		{
			WithExample(Facebook.Unity.FB.TestUserToken, aOutput =>
			{
				Assert.True(Shown(aOutput, "We have authenticated.. still here"));

				// T shows the time that the T before asked the back end for.
				UnityHost.PressKey(KeyCode.T);
				Assert.True(Shown(aOutput, "\"unix_time\":"), "no time reply");
				string time = Regex.Match(aOutput(), "\"unix_time\":(\\d+)").Groups[1].Value;
				long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				Assert.InRange(long.Parse(time), now - 5, now + 5);
				UnityHost.PressKey(KeyCode.T);
				Assert.True(Shown(aOutput, "\n" + time + "\n"), "the time is not shown");
			});
			Assert.Equal(StateEngine.LOBBY, StateEngine.CurrentState);
		}

		[Fact]
		public void ExampleKeysLogInOverTheWebsocketThenShowAPlayerTheFeedAndRefusedPurchases()
		{
			WithExample(Facebook.Unity.FB.TestUserToken, aOutput =>
			{
				UnityHost.PressKey(KeyCode.B);
				Assert.True(Shown(aOutput, "\"cmd\":\"statuschange\",\"newstatus\":\"lobby\""), "no login");
				UnityHost.PressKey(KeyCode.F);
				Assert.True(Shown(aOutput, "Random player: "));
				UnityHost.PressKey(KeyCode.G);
				Assert.True(Shown(aOutput, "Logging facebook Share (feed)"));

				// The billing stand-in answers unpaid; the example's own handler logs it.
				UnityHost.PressKey(KeyCode.P);
				Assert.True(Shown(aOutput, "[Billing] purchase chips_s_a: not paid"));
				Assert.True(Shown(aOutput, "Warning: Purchase failed: not paid"));
				UnityHost.PressKey(KeyCode.A);
				Assert.True(Shown(aOutput, "\"cmd\":\"iqerror\",\"layerreply\":{\"method\":\"purchase\""), "purchase not refused");
			});
		}

		[Fact]
		public void ExampleAuthWithAnUnknownTokenShowsTheBackEnds401()
		{
			WithExample("EXPIRED-TOKEN", aOutput => Assert.True(Shown(aOutput, "Error for 'auth': Invalid access token (401)")));
		}
	}
}
