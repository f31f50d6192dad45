/*
 * Drives the table jobs through the calls and clicks the player's buttons make, against the test
 * server, and checks the models the program fills from the server's replies. Every test shares one
 * running program from the collection fixture, so the constructor and Dispose bracket each test:
 * both settle the lobby's own dialogs, and Dispose also leaves any table, resets the server's
 * chips and the location, and waits for the lobby with 250000 chips again. Helpers and tests
 * subscribe to model events only for the span they wait on and unsubscribe in finally, so handlers
 * don't carry into later tests. Each wait runs frames through RunUntil and fails with State() in
 * its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The table jobs against the stand-in server's tables (1, 2 in Las Vegas, 3 in Macau, level 1 buy-in 2000-20000).
	[Collection("Program")]
	public class TableTests : IDisposable
	{
		/// <summary>
		/// The shared fixture, whose RunUntil and Run advance the program's frames for every wait
		/// here.
		/// </summary>
		readonly ProgramFixture _program;
		/// <summary>
		/// The singleton the fixture exposes; the helpers and the tests' handlers all hook its
		/// models.
		/// </summary>
		readonly PokerIQLogic _logic = ProgramFixture.Logic;

		public TableTests(ProgramFixture aProgram)
		{
			_program = aProgram;
			// Each test starts in the lobby with the dialogs it offered on showing closed,
			// whatever the test before left queued.
			Settle();
		}

		#region Helpers
		/// <summary>Joins as the lobby's buttons do: the game scene, then the join request.</summary>
		void Enter<T1, T2>(Action<T1, T2> aGoto, T1 aArgument1, T2 aArgument2)
		{
			// Latches GameInitReadyEvent for the wait below; the handler is added before the scene
			// load starts so an event raised during the load is not missed.
			bool ready = false;
			PokerDelegates.VoidHandler onReady = () => ready = true;
			_logic.GameModel.GameInitReadyEvent += onReady;
			try
			{
				LoadingUIController.Instance.LoadSceneAndThen(SceneDefinitions.GAME, typeof(GameUIController), aGoto, aArgument1, aArgument2);
				// Ready alone is not enough: the wait also needs the GAME state, the shown game
				// canvas and no dialog, so the test can click at once.
				Assert.True(_program.RunUntil(() => ready && StateEngine.CurrentState == StateEngine.GAME && GameUIController.Instance.GameCanvas.enabled
					&& DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.None), "the table was not shown: " + State());
			}
			finally
			{
				// Removed in finally so a failed wait does not leave this handler on the shared
				// model for later tests.
				_logic.GameModel.GameInitReadyEvent -= onReady;
			}
		}

		void Enter<T>(Action<T> aGoto, T aArgument)
		{
			// Pads a one-argument goto to the two-argument form, passing an unused 0 as the second
			// argument.
			Enter<T, int>((a, b) => aGoto(a), aArgument, 0);
		}

		void SitDown(long aBuyIn)
		{
			// Slot -1 is passed as the seat; the wait checks that some slot was taken and that the
			// whole buy-in, e.g. 5000, is now in the game.
			_logic.GameController.SitDown(-1, aBuyIn);
			Assert.True(_program.RunUntil(() => _logic.GameModel.OwnSlot >= 0 && _logic.PlayerModel.OwnChipsInGame == aBuyIn), "not seated: " + State());
		}

		/// <summary>Clicks the first free seat and the buy-in dialog's go (its least buy-in), then plays the own turns with aPlay (given the
		/// turn's minimum bet and raises) as the player clicks, until a round's wait.</summary>
		bool PlayRound(Action<long, IList<long>> aPlay)
		{
			bool waited = false;
			// Holds the own turn's action; the TurnEvent handler only records it, and it runs
			// later from the wait's condition on a frame.
			Action turn = null;
			PokerDelegates.IntHandler onWait = aSeconds => waited = true;
			PokerDelegates.TurnHandler onTurn = (aIndex, aSeconds, aMinBet, aMaxBet, aMaxFortuneBet, aRaises, aTurnID) =>
			{
				// Turns of other slots are ignored; a later own turn replaces one not yet run.
				if (aIndex == _logic.GameModel.OwnSlot)
					turn = () => aPlay(aMinBet, aRaises);
			};
			_logic.GameModel.WaitEvent += onWait;
			_logic.RoundModel.TurnEvent += onTurn;
			try
			{
				// The first free slot by index; First throws if every seat is taken.
				int seat = Enumerable.Range(0, _logic.GameModel.MaxPlayerCount).First(i => _logic.GameModel.PlayerAtSlot(i) == null);
				UnityHost.Call("UserAvatarView[" + seat + "].OnAvatarClicked");
				// The go click only follows once the dialog's animation has ended.
				Assert.True(_program.RunUntil(() => DialogManager.CurrentDialog is BuyInDialog dialog && !dialog.Animating), "no buy-in dialog: " + State());
				// Go buys in the dialog's least amount, 2000 at level 1, which the round tests
				// count from.
				UnityHost.Call("BuyInDialog.GoButtonClicked");
				Assert.True(_program.RunUntil(() => _logic.GameModel.OwnSlot == seat), "not seated: " + State());
				// Returns false if no WaitEvent arrives within 30 seconds; the wait after a round
				// is what ends the loop, not the last turn.
				return _program.RunUntil(() =>
				{
					// Taken and cleared before running, so a turn raised while act runs is kept
					// for the next frame rather than overwritten with null.
					Action act = turn;
					turn = null;
					if (act != null)
						act();
					return waited;
				}, 30);
			}
			finally
			{
				_logic.GameModel.WaitEvent -= onWait;
				_logic.RoundModel.TurnEvent -= onTurn;
			}
		}

		/// <summary>Back to the lobby with no dialog open and the server's chips of the user.</summary>
		public void Dispose()
		{
			// Dialogs are closed before leaving so a test that stopped with one open still ends at
			// the lobby.
			CloseDialogs();
			if (StateEngine.CurrentState == StateEngine.GAME)
				_logic.GameController.LeaveGame();
			// The dev command is sent before the wait, which then needs the lobby state and the
			// 250000 chips the fixture started with; tests spend or win chips, so later chip
			// checks depend on this.
			_logic.GameController.DevCmd("iddqd_reset");
			// Undoes QuickPlay's move to Macau, so each test starts in Las Vegas.
			_logic.LobbyController.SetPlayerLocation(Location.LasVegas);
			Assert.True(_program.RunUntil(() => StateEngine.CurrentState == StateEngine.LOBBY && _logic.PlayerModel.OwnChipsTotal == 250000), "not back in the lobby: " + State());
			Settle();
		}

		/// <summary>Lets the lobby's own dialogs come (it offers some when shown) and closes them.</summary>
		void Settle()
		{
			// 0.3 seconds of frames give the lobby time to offer its dialogs before they are
			// closed; closing at once could miss ones still to come.
			_program.Run(0.3);
			CloseDialogs();
		}

		void CloseDialogs()
		{
			Assert.True(_program.CloseDialogs(), "a dialog stayed open: " + State());
		}

		string State()
		{
			// Built for assert messages: state, dialog type, total chips, game id and whether the
			// game canvas shows, to tell where a wait stalled.
			return StateEngine.CurrentState + ", dialog " + DialogManager.CurrentDialogType + ", chips " + _logic.PlayerModel.OwnChipsTotal + ", game " + _logic.GameModel.GameID + ", shown " + (GameUIController.Instance != null && GameUIController.Instance.GameCanvas.enabled);
		}
		#endregion

		[Fact]
		public void ChoosingALocationListsItsTablesAndACreateEntryMakesATable()
		{
			// The Las Vegas card (the first), the only one open to a player with no hands played.
			UnityHost.Call("LobbyLocation[0].ChooseTableClicked");

			// Keeping ids up to 2 leaves Las Vegas' tables 1 and 2 and the three negative ids, so
			// tables made by other tests, with ids above 1000 as checked below, don't break the
			// match; ids are sorted before comparing.
			Assert.True(_program.RunUntil(() => _logic.LobbyModel.Tables != null && _logic.LobbyModel.Tables.Select(t => t.tableid).Where(id => id <= 2).OrderBy(id => id).SequenceEqual(new[] { -3, -2, -1, 1, 2 })), "Las Vegas' tables were not listed");
			Assert.Equal(DialogUIControllerActual.DialogsAvailable.TableBrowser, DialogManager.CurrentDialogType);

			// Argument "1" switches the browser to Macau, whose only positive table id is 3.
			UnityHost.Call("TableBrowserDialog.ChangeLocationButtonClicked", "1");
			Assert.True(_program.RunUntil(() => _logic.LobbyModel.Tables.Where(t => t.tableid > 0).Select(t => t.tableid).SequenceEqual(new[] { 3 })), "Macau's tables were not listed");
			var browser = (TableBrowserDialog)DialogManager.CurrentDialog;
			Assert.Equal("MACAU", browser.Title.text);
			// Each tier lists its tables, then the create entry of its level.
			Assert.True(_program.RunUntil(() => browser.EasyTablesListContent.childCount >= 1 && browser.MediumTablesListContent.childCount >= 1 && browser.HardTablesListContent.childCount >= 1), "the tables were not shown");
			// The hard tier's last child is taken as its create entry, as its label check
			// confirms.
			TableInfo create = browser.HardTablesListContent.GetChild(browser.HardTablesListContent.childCount - 1).GetComponent<TableInfo>();
			Assert.Equal("CREATE TABLE", create.ButtonLabel.text);

			// Toggled once, which gives Buddies per the check below; GotoTable then makes the
			// table.
			create.ToggleTablePrivacyLevel();
			create.GotoTable();
			// A made table gets an id above 1000, which tells it from the listed tables 1 to 3.
			Assert.True(_program.RunUntil(() => StateEngine.CurrentState == StateEngine.GAME && _logic.GameModel.GameID > 1000), "no table was made: " + State());
			// The hard tier gives level 3 with 9 seats; creator 1 is the own user's id, as
			// elsewhere in these tests.
			Assert.Equal(3, _logic.GameModel.Level);
			Assert.Equal(9, _logic.GameModel.MaxPlayerCount);
			Assert.Equal(1, _logic.GameModel.TableCreatorID);
			Assert.Equal(TablePrivacyLevel.Buddies, _logic.GameModel.TablePrivacyLevel);
		}

		[Fact]
		public void QuickPlayJoinsATableOfTheLocationAsSpectator()
		{
			// With Location.None, GotoGame plays in the player's set location, here Macau, so it
			// lands on table 3.
			_logic.LobbyController.SetPlayerLocation(Location.Macau);
			Enter(_logic.LobbyController.GotoGame, Location.None);

			Assert.Equal(3, _logic.GameModel.GameID);
			Assert.Equal((int)Location.Macau, _logic.GameModel.PlayerLocation);
			// Table 3 is seated by users 102 and 104; joining this way leaves the own user, id 1,
			// among the spectators.
			Assert.Equal(new[] { 102, 104 }, _logic.GameModel.Players.Values.Select(p => p.id).OrderBy(id => id).ToArray());
			Assert.True(_logic.GameModel.IsSpectating);
			Assert.Contains(_logic.GameModel.Spectators, p => p.id == 1);
			Assert.False(LobbyUIController.Instance.LobbyCanvas.enabled);
		}

		[Fact]
		public void ChosenNewAndFriendsTablesAreJoinedAndAGoneTableIsReported()
		{
			// Enter only waits for a shown table, so the three joins here switch tables without
			// going back to the lobby.
			Enter(_logic.LobbyController.GotoChosenGame, 2, TablePrivacyLevel.Public);
			Assert.Equal(2, _logic.GameModel.GameID);
			Assert.Equal(2, _logic.GameModel.Level);

			// Joining the table of user 101 lands on table 1.
			Enter(_logic.GameController.GotoGameWithUser, 101, Location.None);
			Assert.Equal(1, _logic.GameModel.GameID);
			Assert.Contains(_logic.GameModel.Players.Values, p => p.id == 101);

			// A new table: its id is above 1000 and the second argument, 4, becomes its seat
			// count.
			Enter(_logic.LobbyController.GotoNewGame, 3, 4);
			Assert.True(_logic.GameModel.GameID > 1000);
			Assert.Equal(4, _logic.GameModel.MaxPlayerCount);
			Assert.Equal(1, _logic.GameModel.TableCreatorID);

			_logic.GameController.LeaveGame();
			Assert.True(_program.RunUntil(() => StateEngine.CurrentState == StateEngine.LOBBY));
			// Settle first so the lobby's own dialogs, offered when it shows again, are closed
			// before the Generic check.
			Settle();
			// Not done through Enter, which would fail waiting for a shown table; id 99999 has no
			// table, so a generic dialog comes and the state stays the lobby.
			LoadingUIController.Instance.LoadSceneAndThen(SceneDefinitions.GAME, typeof(GameUIController), _logic.LobbyController.GotoChosenGame, 99999, TablePrivacyLevel.Public);
			Assert.True(_program.RunUntil(() => DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.Generic), "the gone table was not reported: " + State());
			Assert.Equal(StateEngine.LOBBY, StateEngine.CurrentState);
		}

		[Fact]
		public void SittingDownTakesTheBuyInToTheSeatAndTheDeveloperFillSeatsBots()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			// 5000 of the 250000 moves to the seat, leaving 245000 in storage.
			SitDown(5000);

			Assert.False(_logic.GameModel.IsSpectating);
			Assert.Equal(1, _logic.GameModel.PlayerAtSlot(_logic.GameModel.OwnSlot).id);
			Assert.Equal(245000, _logic.PlayerModel.OwnChipsInStorage);

			// The debug menu's fill seats bots in the free seats.
			_logic.GameController.DevCmd("iddqd_fill");
			// Filled when every seat, 5 here, holds a player.
			Assert.True(_program.RunUntil(() => _logic.GameModel.Players.Count == _logic.GameModel.MaxPlayerCount), "the table was not filled: " + State());
		}

		[Fact]
		public void ABuyInOutsideTheRangeFailsAndTooFewChipsBuyInWhatIsLeft()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			// 100 is below level 1's least buy-in of 2000, so the sit down fails: a generic
			// dialog, and the player still spectates.
			_logic.GameController.SitDown(-1, 100);
			Assert.True(_program.RunUntil(() => DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.Generic), "no sit down failed dialog: " + State());
			Assert.True(_logic.GameModel.IsSpectating);
			CloseDialogs();

			// Seating with the most, 20000, leaves 230000; adding 229000 to the game leaves 1000
			// in storage.
			SitDown(20000);
			_logic.GameController.AddChipsToGame(229000);
			Assert.True(_program.RunUntil(() => _logic.PlayerModel.OwnChipsInStorage == 1000), "no chips added: " + State());
			// With 1000 left, below the 2000 least buy-in, the dialog opens with the more-cash
			// subtitle; its go then buys in the last 1000, so storage reaches 0.
			_logic.GameController.SitDown();
			Assert.True(_program.RunUntil(() => DialogManager.CurrentDialog is BuyInDialog dialog && !dialog.Animating), "no buy-in dialog: " + State());
			Assert.StartsWith("YOU NEED MORE CASH", ((BuyInDialog)DialogManager.CurrentDialog).Subtitle.text);

			UnityHost.Call("BuyInDialog.GoButtonClicked");

			Assert.True(_program.RunUntil(() => _logic.PlayerModel.OwnChipsInStorage == 0 && DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.None), "the rest was not bought in: " + State());
		}

		[Fact]
		public void FreeBuyInAddsChipsAndShowsThem()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			_logic.GameController.DoFreeBuyin();

			// The chips dialog closes itself when its animation ends.
			bool shown = false;
			// shown is or-ed in on each frame so the dialog counts once seen, since it closes
			// itself; 2000 free chips take the total from 250000 to 252000.
			Assert.True(_program.RunUntil(() => (shown |= DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.ClaimChipsAnimation) && _logic.PlayerModel.OwnChipsTotal == 252000), "no free chips shown: " + State());
		}

		[Fact]
		public void ARoundIsPlayedToTheWinnerAndTheSeatsChipsFollowIt()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			long spent = 0, won = 0;
			bool raised = false, river = false;
			// Only the own slot's bets count; any bet flagged as a raise sets raised, which the
			// turn action reads.
			PokerDelegates.BetHandler onBet = (aIndex, aAmount, aItems, aRaise, aOutOfTime) => { if (aIndex == _logic.GameModel.OwnSlot) { spent += aAmount; raised |= aRaise; } };
			// Blinds count as spent too, summed over this seat's entries.
			PokerDelegates.PayBlindsHandler onBlinds = aBlinds => spent += aBlinds.Where(b => b.index == _logic.GameModel.OwnSlot).Sum(b => b.amount);
			// Adds the own seat's amount from each winner event that lists it, so a round with
			// several pots sums each share.
			PokerDelegates.WinnerHandler onWinner = (aIndexes, aHand, aCards, aAmount, aGold, aItems, aTotal, aRake, aSidepot) => { if (aIndexes.Contains(_logic.GameModel.OwnSlot)) won += aAmount; };
			PokerDelegates.CardHandler onRiver = aCard => river = true;
			_logic.RoundModel.BetEvent += onBet;
			_logic.RoundModel.PayBlindsEvent += onBlinds;
			_logic.RoundModel.WinnerEvent += onWinner;
			_logic.RoundModel.DealRiverEvent += onRiver;
			try
			{
				// A raise is clicked twice: the first click arms it, the second bets the slider's amount.
				Assert.True(PlayRound((aMinBet, aRaises) =>
				{
					// On an own turn with raises offered and no raise made yet, Raise is clicked
					// twice in the same turn, before onBet can set raised; later turns call when
					// there is a bet to meet, else check.
					if (!raised && aRaises.Count > 0)
						UnityHost.Call("OwnPlayerButtonsView.Raise");
					UnityHost.Call(!raised && aRaises.Count > 0 ? "OwnPlayerButtonsView.Raise" : aMinBet > 0 ? "OwnPlayerButtonsView.Call" : "OwnPlayerButtonsView.Check");
				}), "the round did not end: " + State());
			}
			finally
			{
				_logic.RoundModel.BetEvent -= onBet;
				_logic.RoundModel.PayBlindsEvent -= onBlinds;
				_logic.RoundModel.WinnerEvent -= onWinner;
				_logic.RoundModel.DealRiverEvent -= onRiver;
			}

			// The round must have included the own raise and reached the river.
			Assert.True(raised && river);
			// Chips follow the 2000 buy-in: e.g. spending 300 in blinds and bets and winning 900
			// leaves 2600, both on the seat and in the player model.
			Assert.Equal(2000 - spent + won, _logic.GameModel.PlayerAtSlot(_logic.GameModel.OwnSlot).chips);
			Assert.Equal(2000 - spent + won, _logic.PlayerModel.OwnChipsInGame);
		}

		[Fact]
		public void AShortAllInPlaysForTheMainPotAndTheBotsForASidePot()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			_logic.GameController.DevCmd("iddqd_allin");
			var pots = new List<(int? Sidepot, int Total, IList<int> Indexes)>();
			IList<SidePot> sides = null;
			PokerDelegates.WinnerHandler onWinner = (aIndexes, aHand, aCards, aAmount, aGold, aItems, aTotal, aRake, aSidepot) => pots.Add((aSidepot, aTotal, aIndexes));
			PokerDelegates.PotHandler onPots = (aMain, aSides) => sides = aSides;
			_logic.RoundModel.WinnerEvent += onWinner;
			_logic.RoundModel.PotUpdatedEvent += onPots;
			try
			{
				// Each own turn is a call; the pots come from the winner and pot events caught
				// above.
				Assert.True(PlayRound((aMinBet, aRaises) => UnityHost.Call("OwnPlayerButtonsView.Call")), "the round did not end: " + State());
			}
			finally
			{
				_logic.RoundModel.WinnerEvent -= onWinner;
				_logic.RoundModel.PotUpdatedEvent -= onPots;
			}

			// The own 2000 and as much of each bot's 10000 in the main pot, the bots' other 8000 each in a side pot of theirs.
			Assert.Equal(new int?[] { null, 0 }, pots.Select(p => p.Sidepot));
			// The main 6000 is three times 2000, so two bots; their 8000 each make the 16000 side
			// pot, whose winners never include the own slot.
			Assert.Equal(new[] { 6000, 16000 }, pots.Select(p => p.Total));
			Assert.DoesNotContain(_logic.GameModel.OwnSlot, pots[1].Indexes);
			// sides holds the last side pot list PotUpdatedEvent gave, which must be that one
			// 16000 pot.
			Assert.Equal(16000, sides.Single().amount);
		}

		[Fact]
		public void AFoldedRoundIsLoggedWhenTheWaitComes()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			// Count before the round, to check the log grew by one.
			int rounds = _logic.LogController.AllRounds.Count;

			Assert.True(PlayRound((aMinBet, aRaises) => UnityHost.Call("OwnPlayerButtonsView.Fold")), "the round did not end: " + State());

			Assert.False(_logic.GameModel.IsActivePlayerInThisRound);
			// Index 0 is the newest round, the same object as CurrentRound.
			RoundLogEntries round = _logic.LogController.AllRounds[0];
			Assert.Same(_logic.LogController.CurrentRound, round);
			// Growth stops at MAX_LOG_HISTORY - 1 entries, so a full log keeps its count.
			Assert.Equal(Math.Min(rounds + 1, LogController.MAX_LOG_HISTORY - 1), _logic.LogController.AllRounds.Count);
			// The own entry shows the fold and no win, while another player won.
			Assert.True(round.EntryForOwnPlayer().HasFolded);
			Assert.False(round.EntryForOwnPlayer().IsWinner);
			Assert.Contains(round.Players, p => p.IsWinner);
		}

		[Fact]
		public void StandingUpMakesASpectatorAndEscapeLeavesToTheLobby()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			SitDown(5000);
			UnityHost.Call("ControlButtonsView.OnStandUpButtonClicked");
			// Standing up takes the seat's chips out of the game: 0 in it, and the player
			// spectates.
			Assert.True(_program.RunUntil(() => _logic.GameModel.IsSpectating && _logic.PlayerModel.OwnChipsInGame == 0), "still seated: " + State());

			UnityHost.PressKey(KeyCode.Escape);

			// Escape from the table leads back to the shown lobby, with the game canvas hidden.
			Assert.True(_program.RunUntil(() => StateEngine.CurrentState == StateEngine.LOBBY && LobbyUIController.Instance.LobbyCanvas.enabled), "not back in the lobby");
			Assert.False(GameUIController.Instance.GameCanvas.enabled);
		}

		[Fact]
		public void EmoticonsConsumablesAndWearablesReachTheTable()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			SitDown(5000);
			var said = new List<int>();
			var consumed = new List<int>();
			string failed = null;
			// Only the own user's (id 1) events in the own slot count, so bots' chat and items are
			// ignored.
			PokerDelegates.SayHandler onSay = (aUserID, aIndex, aSmiley) => { if (aUserID == 1 && aIndex == _logic.GameModel.OwnSlot) said.Add(aSmiley); };
			PokerDelegates.PlayerConsumeHandler onConsume = (aItemID, aAffected, aConsumer) => { if (aConsumer.id == 1) consumed.Add(aItemID); };
			PokerDelegates.StringHandler onFailed = aMessage => failed = aMessage;
			_logic.GameModel.ChatEvent += onSay;
			_logic.GameModel.PlayerConsumeEvent += onConsume;
			_logic.GameController.ConsumeFailedEvent += onFailed;
			try
			{
				// The drawer's tiles, as clicked: the Smile in its category, the Drink, the Top hat.
				UnityHost.Call("GameNavigationDrawer.ShowContent", "GameNavigationDrawerButton[0]");
				// Drawer tabs 0, 1 and 2 hold emoticons, consumables and wearables; the emoticon
				// clicked sits in category 1.
				UnityHost.Call("DrawerListEmoticonCategory[1].EmoticonCategoryClicked");
				UnityHost.Call("DrawerListEmoticon.EmoticonClicked");
				UnityHost.Call("GameNavigationDrawer.ShowContent", "GameNavigationDrawerButton[1]");
				UnityHost.Call("DrawerListConsumable.ConsumableClicked");
				UnityHost.Call("GameNavigationDrawer.ShowContent", "GameNavigationDrawerButton[2]");
				UnityHost.Call("DrawerListWearable.WearableClicked");
				// The consume and wear come back as events from the server; the worn item shows as
				// id 2.
				Assert.True(_program.RunUntil(() => consumed.Count > 0 && _logic.GameModel.OwnPlayer.wearing == 2), "no wear or consume: " + State());
				// The said emoticon finishes the daily challenge to use one: its completed notice shows.
				Assert.True(_program.RunUntil(() => DailyChallengeNotification.Instance.HeaderCanvas.GetComponentsInChildren<DailyChallengePopupCompleted>().Any(p => p.DailyChallengeText.text == "Use an EMOTICON")), "no completed notice: " + State());
				// Item 99 is not owned, so ConsumeFailedEvent gives the message checked at the
				// end.
				_logic.GameController.Consume(99);
				Assert.True(_program.RunUntil(() => failed != null), "no consume failure: " + State());
				// The drawer's "no wearable" takes it off.
				UnityHost.Call("GameNavigationDrawer.ShowContent", "GameNavigationDrawerButton[2]");
				// Owned items that change while the drawer is open (as a purchase's update does) are checked again by its tiles.
				_logic.PlayerModel.NewVanityItemsReceived(new List<int> { 2 });
				UnityHost.Call("DrawerListNoWearable.NoWearableClicked");
				Assert.True(_program.RunUntil(() => _logic.GameModel.OwnPlayer.wearing == -1), "still wearing " + _logic.GameModel.OwnPlayer.wearing);
			}
			finally
			{
				_logic.GameModel.ChatEvent -= onSay;
				_logic.GameModel.PlayerConsumeEvent -= onConsume;
				_logic.GameController.ConsumeFailedEvent -= onFailed;
				// Sent in finally so a failed check still resets what the own player wears on the
				// shared server.
				_logic.GameController.Wear(0);
			}

			// One emoticon said, as 1, and one drink consumed, as item 3.
			Assert.Equal(new[] { 1 }, said);
			Assert.Equal(new[] { 3 }, consumed);
			Assert.Equal("You don't own this item.", failed);
		}

		[Fact]
		public void AfterARoundTheWinnerRevealedAndTheScoreListsLetTheAutoShowDecide()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			bool decided = false;
			// Either event counts as the decision: scores allowed, or an improved position shown.
			PokerDelegates.VoidHandler onAllowed = () => decided = true;
			UIEventManager.ShowPositionDelegate onShown = (aType, aOldPosition, aNewPosition) => decided = true;
			UIEventManager.Instance.ScoreShowingAllowed += onAllowed;
			UIEventManager.Instance.ShowImprovedPositionEvent += onShown;
			try
			{
				Assert.True(PlayRound((aMinBet, aRaises) => UnityHost.Call("OwnPlayerButtonsView.Fold")), "the round did not end: " + State());
				// The rules wait for the main pot's winner to be revealed and for the four score lists of the round.
				Assert.True(_program.RunUntil(() => decided), "no auto-show decision: " + State());
			}
			finally
			{
				UIEventManager.Instance.ScoreShowingAllowed -= onAllowed;
				UIEventManager.Instance.ShowImprovedPositionEvent -= onShown;
			}
		}

		[Fact]
		public void ABustedSeatGetsTheRebuyDialogAndItsGoAddsTheChips()
		{
			Enter(_logic.LobbyController.GotoNewGame, 1, 5);
			// The dev command is sent before the round; going all in then leaves the seat with no
			// chips, as checked below.
			_logic.GameController.DevCmd("iddqd_botswin");
			Assert.True(PlayRound((aMinBet, aRaises) => UnityHost.Call("OwnPlayerButtonsView.OnRaiseAllInClick")), "the round did not end: " + State());

			// The server's notenoughchips opens the buy-in dialog as a rebuy, counting down to the stand-up.
			Assert.True(_program.RunUntil(() => DialogManager.CurrentDialog is BuyInDialog dialog && !dialog.Animating), "no rebuy dialog: " + State());
			// The dialog is the buy-in one in its rebuy form, with the countdown text shown.
			var rebuy = (BuyInDialog)DialogManager.CurrentDialog;
			Assert.Equal("REBUY", rebuy.TierTitle.text);
			Assert.StartsWith("STANDING UP IN: ", rebuy.RebuyTimerField.text);
			Assert.Equal(0, _logic.PlayerModel.OwnChipsInGame);

			UnityHost.Call("BuyInDialog.GoButtonClicked");
			// Go rebuys the least 2000 and keeps the seat, so the player is not spectating.
			Assert.True(_program.RunUntil(() => _logic.PlayerModel.OwnChipsInGame == 2000 && !_logic.GameModel.IsSpectating), "no chips rebought: " + State());
		}
	}
}
