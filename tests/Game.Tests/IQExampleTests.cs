using System;
using System.Reflection;
using IQ;
using MyGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The IQ HTTP example as its host runs it: a component in the engine, keys for the calls, replies over HTTP from the stand-in back end.
	[Collection("Program")]
	public class IQExampleTests
	{
		readonly ProgramFixture _program;

		public IQExampleTests(ProgramFixture aProgram)
		{
			_program = aProgram;
		}

		/// <summary>Starts the example on a new object with aToken stored, runs aTest with its IQ front, then removes it and restores what it changed.</summary>
		void WithExample(string aToken, Action<IQFrontHTTP> aTest)
		{
			string appID = Config.APP_ID;
			IFacebookManager facebook = ProgramFixture.Logic.IQFront.facebookManager;
			string token = facebook.AccessToken;
			bool longLived = facebook.IsAccessTokenLongLived;
			facebook.SetAccessToken(aToken, false);
			var host = new GameObject("IQExample");
			try
			{
				IQExample example = host.AddComponent<IQExample>();
				FieldInfo front = typeof(IQExample).GetField("IQHTTP", BindingFlags.NonPublic | BindingFlags.Instance);
				Assert.True(_program.RunUntil(() => front.GetValue(example) != null, 5));
				aTest((IQFrontHTTP)front.GetValue(example));
			}
			finally
			{
				UnityEngine.Object.Destroy(host);
				facebook.SetAccessToken(token, longLived);
				Config.APP_ID = appID;
				_program.Run(0.2);
			}
		}

		[Fact]
		public void ExampleAuthenticatesAndGetsTheTimeOnKeyT()
		{
			WithExample(Facebook.Unity.FB.TestUserToken, aIQ =>
			{
				Assert.True(_program.RunUntil(() => aIQ.authenticationModel.Authenticated, 10), "no auth reply");
				Assert.Equal("salt-1", aIQ.authenticationModel.Salt);

				UnityHost.PressKey(KeyCode.T);
				long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				Assert.True(_program.RunUntil(() => aIQ.timeModel.UnixTime > 0, 10), "no time reply");
				Assert.InRange((long)aIQ.timeModel.UnixTime, now - 5, now + 5);
			});
			Assert.Equal(StateEngine.LOBBY, StateEngine.CurrentState);
		}

		[Fact]
		public void ExampleAuthWithAnUnknownTokenReachesAuthFailed()
		{
			WithExample("EXPIRED-TOKEN", aIQ =>
			{
				int error = 0;
				aIQ.authController.AuthFailedEvent += (aMethod, aError, aMessage, aOriginal) => error = aError;
				Assert.True(_program.RunUntil(() => error != 0, 10), "no error reply");
				Assert.Equal(401, error);
				Assert.False(aIQ.authenticationModel.Authenticated);
			});
		}
	}
}
