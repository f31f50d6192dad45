using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// The game logic as Bootstrap creates it: action lines reach the controller that registered them, requests go out as actions.
	public class LogicTests
	{
		[Fact]
		public void ActionLinesReachTheControllerThatRegisteredThemAndChangeItsModel()
		{
			UnityEngine.UnityHost.Reset();
			Loom.Initialize();
			PokerIQLogic logic = IQLayerTests.Logic();
			var dealt = new List<int>();
			PokerDelegates.DealHandsHandler listener = (aToPlayers, aOwnCards) => dealt.AddRange(aToPlayers);
			logic.RoundModel.DealHandsEvent += listener;
			try
			{
				IQLayerTests.Receive(logic.IQFront, "{\"type\":\"action\",\"data\":{\"cmd\":\"tablelist\",\"list\":[{\"tableid\":8101,\"level\":1,\"playercount\":2,\"playermaxcount\":6}]}}");
				IQLayerTests.Receive(logic.IQFront, "{\"type\":\"action\",\"data\":{\"cmd\":\"ownchips\",\"total\":8150,\"ingame\":500,\"instorage\":7650}}");
				IQLayerTests.Receive(logic.IQFront, "{\"type\":\"action\",\"data\":{\"cmd\":\"roundstart\",\"roundid\":\"r81\",\"dealer\":2}}");
				IQLayerTests.Receive(logic.IQFront, "{\"type\":\"action\",\"data\":{\"cmd\":\"dealhands\",\"toplayers\":[3,4]}}");
				UnityEngine.UnityHost.RunFrame();
			}
			finally
			{
				logic.RoundModel.DealHandsEvent -= listener;
			}

			Assert.Equal(new[] { 8101 }, logic.LobbyModel.Tables.Select(t => t.tableid).ToArray());
			Assert.Equal(8150, logic.PlayerModel.OwnChipsTotal);
			Assert.Equal(7650, logic.PlayerModel.OwnChipsInStorage);
			Assert.Equal(new[] { 3, 4 }, dealt);
			Assert.True(logic.RoundModel.isActivePlayer(2) && logic.RoundModel.isActivePlayer(4));
			Assert.False(logic.RoundModel.isActivePlayer(5));
		}

		[Fact]
		public void CommandNobodyRegisteredRaisesUnhandledCommandException()
		{
			PokerIQLogic logic = IQLayerTests.Logic();
			Assert.Throws<UnhandledCommandException>(() => IQLayerTests.Receive(logic.IQFront, "{\"type\":\"action\",\"data\":{\"cmd\":\"nosuchcmd\"}}"));
		}

		[Fact]
		public void ControllersRequestGoesOutOverTheSocketAsAnAction()
		{
			PokerIQLogic logic = IQLayerTests.Logic();
			using (var aserv = new IQLayerTests.AServStandIn(logic.IQFront))
			{
				aserv.Connect();
				Assert.True(IQLayerTests.RunUntil(() => logic.IQFront.authenticationModel.Authenticated && aserv.Count("login") > 0), "not logged in; the server got: " + aserv.Cmds());

				logic.LobbyController.GotoChosenGame(8102, TablePrivacyLevel.Public);

				Assert.True(IQLayerTests.RunUntil(() => aserv.Count("gotochosengame") > 0), "no request; the server got: " + aserv.Cmds());
				JObject line;
				lock (aserv.Lines)
					line = aserv.Lines.Single(l => (string)l["data"]["cmd"] == "gotochosengame");
				Assert.Equal("action", (string)line["type"]);
				Assert.Equal(8102, (int)line["data"]["tableid"]);
				Assert.Equal(0, (int)line["data"]["tableprivacylevel"]);
			}
		}
	}
}
