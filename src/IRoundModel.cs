using System.Collections.Generic;

/// <summary>
/// <para>
/// Interface for the client-side model containing all game round specific data.<br/>
/// Includes:<br/>
/// * General round parameters<br/>
/// * Cards dealt in round<br/>
/// * Bets, pots and blinds<br/>
/// * Hands and winners<br/>
/// </para>
/// </summary>
public interface IRoundModel
{
	event PokerDelegates.RoundStartedHandler RoundStartedEvent;
	event PokerDelegates.PayBlindsHandler PayBlindsEvent;
	event PokerDelegates.DealHandsHandler DealHandsEvent;
	event PokerDelegates.StringHandler OwnHandTypeChangedEvent;

	event PokerDelegates.TurnHandler TurnEvent;
	event PokerDelegates.BetHandler BetEvent;
	event PokerDelegates.FoldHandler FoldEvent;

	event PokerDelegates.CardsHandler DealFlopEvent;
	event PokerDelegates.CardHandler DealTurnEvent;
	event PokerDelegates.CardHandler DealRiverEvent;

	event PokerDelegates.WinnerHandler WinnerEvent;
	event PokerDelegates.ShowHandHandler ShowHandEvent;
	event PokerDelegates.PotHandler PotUpdatedEvent;

	event PokerDelegates.RoundRunningHandler RoundRunningEvent;
	event PokerDelegates.CatchupHandler CatchupEvent;

	event PokerDelegates.VoidHandler MainPotFreeItemSpawnEvent;

	event PokerDelegates.VoidHandler OwnTurnChangedEvent;

	event PokerDelegates.LongHandler MainPotItemsBrokeToChipsEvent;

	event PokerDelegates.VoidHandler RoundEndingNotifyEvent;

	string OwnHandType { get; set; }
	int CurrentDealer { get; }
	List<Blind> PaidBlinds { get; }
	/// <summary>
	/// Slot-based lookup alongside the PaidBlinds list.
	/// </summary>
	Blind BlindAtSlot(int aSlot);

	bool OwnTurn { get; }
	/// <summary>
	/// Read-only here. The only matching input is the aTurnMessageID given to Turn.
	/// </summary>
	int TurnMessageID { get; }

	// Incoming messages
	void StartRound(string aRoundID, int aDealerIndex);
	void PayBlinds(List<Blind> aBlinds);
	/// <summary>
	/// aToPlayers holds ints. Actual cards are passed only for the own hand, in aOwnCards.
	/// </summary>
	void DealHands(List<int> aToPlayers, List<Card> aOwnCards);
	void Turn(int aPlayerIndex, int aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, List<long> aSuggestedRaiseBets, int aTurnMessageID);
	void Bet(int aPlayerIndex, long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime);
	void Fold(int aPlayerIndex, bool aOutOfTime);

	/// <summary>
	/// The flop comes as a list, while the turn and river each come as a single Card.
	/// </summary>
	void DealFlopCards(List<Card> aCards);
	void DealTurnCard(Card aCard);
	void DealRiverCard(Card aCard);

	/// <summary>
	/// Amount types are mixed. aWinAmount and aTotalPotSize are int, aRakeAmount is float, while
	/// bets elsewhere are long. aSidepot may be null.
	/// </summary>
	void WinnerFound(IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int? aSidepot, int aTotalPotSize, float aRakeAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems);
	void ShowHand(int aPlayerIndex, IList<Card> aCards);
	void UpdatePot(MainPot aMainPot, List<SidePot> aSidePots);

	/// <summary>
	/// These two take the state of a round already under way: the dealer index, cards on the table
	/// and player states.
	/// </summary>
	void RoundAlreadyRunning(int aDealerIndex);
	void CatchupExistingRound(IList<Card> aCardsOnTable, IList<Playing> aPlayerStates);

	// Incoming main pot spawning item notification
	void MainPotFreeItemSpawn();

	// Incoming packet that main pot's free items were broken to chips
	void MainPotItemsToChips(long extrachips);

	// Incoming packet that the round is going to since we are running out of remaining players
	void RoundEnding();

	bool isActivePlayer(int index);
}
