using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// The game logic as Bootstrap creates it: action lines reach the controller that registered them.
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
				// The total 8150 is ingame 500 plus instorage 7650; the total and the storage part
				// are checked below.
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
			// Seat 2, the round's dealer, counts as active along with dealt seat 4, while seat 5
			// does not.
			Assert.True(logic.RoundModel.isActivePlayer(2) && logic.RoundModel.isActivePlayer(4));
			Assert.False(logic.RoundModel.isActivePlayer(5));
		}

		[Fact]
		public void CommandNobodyRegisteredRaisesUnhandledCommandException()
		{
			PokerIQLogic logic = IQLayerTests.Logic();
			// Routing throws rather than dropping the line, so an action cmd with no registered
			// controller surfaces at once.
			Assert.Throws<UnhandledCommandException>(() => IQLayerTests.Receive(logic.IQFront, "{\"type\":\"action\",\"data\":{\"cmd\":\"nosuchcmd\"}}"));
		}

		static Card C(int aValue, Card.Suites aSuite)
		{
			return new Card { value = aValue, suite = aSuite };
		}

		[Fact]
		public void AFiveHighStraightAndStraightFlushRankBelowTheSixHighOnes()
		{
			// The server picks a round's winner by these scores; the ace counts low in the five-high straight.
			Card[] board = { C(2, Card.Suites.Heart), C(3, Card.Suites.Spade), C(4, Card.Suites.Diamond), C(9, Card.Suites.Club), C(13, Card.Suites.Club) };
			// Value 1 is the ace: with the 5 and the board's 2, 3 and 4 it makes A-2-3-4-5.
			Score wheel = Scoring.getScore(board, new[] { C(1, Card.Suites.Heart), C(5, Card.Suites.Spade) });
			Assert.Equal(Score.STRAIGHT, wheel.getType());
			Assert.True(wheel.getScore() < Scoring.getScore(board, new[] { C(5, Card.Suites.Diamond), C(6, Card.Suites.Heart) }).getScore());
			// Two nines with the board's nine make three of a kind, which the wheel straight must
			// beat.
			Assert.True(wheel.getScore() > Scoring.getScore(board, new[] { C(9, Card.Suites.Heart), C(9, Card.Suites.Spade) }).getScore());

			Card[] hearts = { C(2, Card.Suites.Heart), C(3, Card.Suites.Heart), C(4, Card.Suites.Heart), C(5, Card.Suites.Heart), C(9, Card.Suites.Club) };
			Score wheelFlush = Scoring.getScore(hearts, new[] { C(1, Card.Suites.Heart), C(13, Card.Suites.Spade) });
			Assert.Equal(Score.STRAIGHT_FLUSH, wheelFlush.getType());
			// The 6 of hearts with the board's 2 to 5 of hearts gives the six-high straight flush,
			// which outscores the ace-low one.
			Assert.True(wheelFlush.getScore() < Scoring.getScore(hearts, new[] { C(6, Card.Suites.Heart), C(13, Card.Suites.Spade) }).getScore());
		}
	}
}
