/*
 * Drives one poker round against the server. Bet, Fold and ShowMyHand send player actions; Bet and
 * Fold attach the round model's current turn message id. HandleCommand takes the server's round
 * events in play order (start, blinds, hands, turns, board cards, winners, pots, ending) and
 * forwards each payload's fields to the matching IRoundModel method. WEALTH is the one case that
 * skips the round model and updates a score in the IQ players model. BET and FOLD are both sent
 * and received: the server echoes them back with the acting seat's index.
 */
using System.Collections.Generic;
using IQ;
using SELRANEX;
using UnityEngine;

public class RoundController : AbstractPokerController
{
	private const string BET = "bet";
	private const string FOLD = "fold";
	/// <summary>
	/// Sent only, so it is not registered and an echoed showmyhand would be rejected.
	/// </summary>
	private const string SHOW_MY_HAND = "showmyhand";

	private const string ROUND_START = "roundstart";
	private const string PAY_BLINDS = "payblinds";
	private const string DEAL_HANDS = "dealhands";
	private const string OWN_CURRENT_HAND = "owncurrenthand";

	private const string TURN = "turn";
	private const string INVALID_PLAY_TURN = "invalidplayturn";
	private const string DEAL_FLOP = "dealflop";
	private const string DEAL_TURN = "dealturn";
	private const string DEAL_RIVER = "dealriver";
	private const string WINNER = "winner";
	private const string WEALTH = "wealth";
	private const string SHOWHAND = "showhand";
	private const string POTS = "pots";
	private const string ROUND_RUNNING = "roundrunning";
	private const string CATCHUP = "catchup";

	private const string MAIN_POT_FREE_ITEM_SPAWN = "mainpotfreeitemspawn";
	private const string MAIN_POT_ITEMS_TO_CHIPS = "mainpotitemstochips";

	private const string ROUND_ENDING = "roundending";

	/// <summary>
	/// Receives every round event and supplies the TurnMessageID that Bet and Fold send back.
	/// </summary>
	private IRoundModel _roundModel;

	public RoundController(IQFront aIQ, IPlayerModel aPlayerModel, IRoundModel aRoundModel) : base(aIQ, aPlayerModel)
	{
		this._roundModel = aRoundModel;

		RegisterCommands(new List<string> { 
			ROUND_START, PAY_BLINDS, DEAL_HANDS, OWN_CURRENT_HAND, 
			TURN, INVALID_PLAY_TURN, BET, FOLD,
			DEAL_FLOP, DEAL_TURN, DEAL_RIVER, WINNER, WEALTH, SHOWHAND,
			POTS, ROUND_RUNNING, CATCHUP,
			MAIN_POT_FREE_ITEM_SPAWN, MAIN_POT_ITEMS_TO_CHIPS,
			ROUND_ENDING
		 });
	}

	/// <summary>
	/// A null fortune list is replaced by an empty one, so every bet request carries a list.
	/// </summary>
	public void Bet(long aAmount, List<FortuneItemsCount> aFortuneItems = null)
	{
		AServBetRequest data = new AServBetRequest();
		data.cmd = BET;
		data.amount = aAmount;
		if (aFortuneItems == null)
			aFortuneItems = new List<FortuneItemsCount>();
		data.fortuneitems = aFortuneItems;
		// Sends whatever id the model holds; TURN is the only case here that hands a turnmessageid
		// to the model.
		data.turnmessageid = _roundModel.TurnMessageID;

		MakeRequest(data);
	}

	public void Fold()
	{
		AServFoldRequest data = new AServFoldRequest();
		data.cmd = FOLD;
		data.turnmessageid = _roundModel.TurnMessageID;

		MakeRequest(data);
	}

	public void ShowMyHand()
	{
		AServData data = new AServData();
		data.cmd = SHOW_MY_HAND;

		MakeRequest(data);
	}

	public override void HandleCommand(AServData aData)
	{
		switch (aData.cmd)
		{
			case ROUND_START:
				AServRoundStartResponse start = aData as AServRoundStartResponse;
				_roundModel.StartRound(start.roundid, start.dealer);
				break;

			case PAY_BLINDS:
				AServPayBlindsResponse blinds = aData as AServPayBlindsResponse;
				_roundModel.PayBlinds(blinds.list);
				break;

			case DEAL_HANDS:
				AServDealHandsResponse hands = aData as AServDealHandsResponse;
				_roundModel.DealHands(hands.toplayers, hands.owncards);
				break;

			case OWN_CURRENT_HAND:
				AServOwnCurrentHandResponse current = aData as AServOwnCurrentHandResponse;
				_roundModel.OwnHandType = current.hand;
				break;

			case TURN:
				AServTurnResponse turn = aData as AServTurnResponse;
				_roundModel.Turn(turn.index, turn.seconds, turn.minbet, turn.maxbet, turn.maxfortunebet, turn.raisebets, turn.turnmessageid);
				break;

			case INVALID_PLAY_TURN:
				AServInvalidPlayTurnResponse invalid = aData as AServInvalidPlayTurnResponse;
				// Only logs a warning; the round model is not told and no state changes.
				SELRANEX.Debug.LogWarningFormat("Invalid play turn (message: {0})", SELRANEX.Debug.cat.Personal, new object[] { invalid.message } );
				break;

			case BET:
				AServBetResponse bet = aData as AServBetResponse;
				// Passes the bet fields along with raise and outoftime flags, so the model can
				// tell a timed-out action from a chosen one.
				_roundModel.Bet(bet.index, bet.amount, bet.fortuneitems, bet.raise, bet.outoftime);
				break;

			case FOLD:
				AServFoldResponse fold = aData as AServFoldResponse;
				_roundModel.Fold(fold.index, fold.outoftime);
				break;

			case DEAL_FLOP:
				AServDealFlopResponse flop = aData as AServDealFlopResponse;
				_roundModel.DealFlopCards(flop.cards);
				break;

			case DEAL_TURN:
				AServDealTurnResponse turnCard = aData as AServDealTurnResponse;
				_roundModel.DealTurnCard(turnCard.card);
				break;

			case DEAL_RIVER:
				AServDealRiverResponse river = aData as AServDealRiverResponse;
				_roundModel.DealRiverCard(river.card);
				break;

			case WINNER:
				AServWinnerResponse winner = aData as AServWinnerResponse;
				// Forwards every winner field unchanged, including side pot, rake and any extra
				// gold and items.
				_roundModel.WinnerFound(winner.indexes, winner.hand, winner.cards, winner.amount, winner.sidepot, winner.totalamount, winner.rake, winner.extragold, winner.extraitems);
				break;

			case WEALTH:
				AServWealthResponse wealth = aData as AServWealthResponse;
				// Finds the seat's player through the game model rather than the round model.
				Player player = PokerIQLogic.Instance.GameModel.PlayerAtSlot(wealth.index);
				// Seats whose player id is 0 or less are skipped, so no score is written for them.
				if (player.id > 0)
					PokerIQLogic.Instance.IQFront.playersModel.SetScore(player.id, wealth.amount, false);
				break;

			case SHOWHAND:
				AServShowHandResponse show = aData as AServShowHandResponse;
				_roundModel.ShowHand(show.index, show.cards);
				break;

			case POTS:
				AServPotsResponse pots = aData as AServPotsResponse;
				_roundModel.UpdatePot(pots.main, pots.side);
				break;

			case ROUND_RUNNING:
				AServRoundRunningResponse ongoing = aData as AServRoundRunningResponse;
				// ROUND_RUNNING gives only the dealer, and CATCHUP then supplies the table cards
				// and who is playing.
				_roundModel.RoundAlreadyRunning(ongoing.dealer);
				break;

			case CATCHUP:
				AServCatchupResponse catchup = aData as AServCatchupResponse;
				_roundModel.CatchupExistingRound(catchup.cardsontable, catchup.playing);
				break;

			case MAIN_POT_FREE_ITEM_SPAWN:
				// Carries no payload, so there is no cast.
				_roundModel.MainPotFreeItemSpawn();
				break;

			case MAIN_POT_ITEMS_TO_CHIPS:
				AServMainPotItemsToChipsResponse gotChips = aData as AServMainPotItemsToChipsResponse;
				_roundModel.MainPotItemsToChips(gotChips.extrachips);
				break;

			case ROUND_ENDING:
				_roundModel.RoundEnding();
				break;

			default:
				// Reached only for a registered command without a case.
				throw new UnityException("Unknown command: " + aData.cmd);
		}
	}
}
