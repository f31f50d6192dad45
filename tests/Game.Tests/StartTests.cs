/*
 * Checks that the shared fixture's startup ends in the lobby state with the server's starting
 * data: 250000 chips, six player locations, and the own user's test identity.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	[Collection("Program")]
	public class StartTests
	{
		readonly ProgramFixture _program;

		public StartTests(ProgramFixture aProgram)
		{
			_program = aProgram;
		}

		[Fact]
		public void StartLogsInToTheLobbyWithTheServersData()
		{
			PokerIQLogic logic = ProgramFixture.Logic;
			Assert.Equal("lobby", StateEngine.CurrentState);
			Assert.Equal(250000, logic.PlayerModel.OwnChipsTotal);
			Assert.Equal(6, logic.LobbyModel.PlayerLocations.Count);
			Assert.Equal(Facebook.Unity.FB.TestUserId, logic.IQFront.playersModel.GetOwnUser().foreignID);
		}
	}
}
