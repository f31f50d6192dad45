using System.Collections.Generic;

/// <summary>
/// Interface to control player UI that should reflect the state of the poker system. Implemented by various PlayerIndicator(s).
/// </summary>
public interface IPlayerUIController
{
	Player Player { get; }
	void AddPlayer(Player aPlayer, PlayerUIMapping aPlayerUIMapping, long aChips);
	/// <summary>
	/// Takes no argument, since each controller exposes a single Player.
	/// </summary>
	void RemovePlayer();
	
	void HandleRoundStartedEvent(string aRoundID, int aDealerIndex);
	void HandleDealHandsEvent();
	void HandlePayBlindsEvent(long aAmount, bool aBig, bool aFirstRound);
	void HandlePlayerChipsUpdatedEvent(long aAmount);
	
	void DealTableCard();
	/// <summary>
	/// Seconds arrive here as a float, while IRoundModel.Turn takes them as an int.
	/// </summary>
	void HandleTurnEvent(float aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, IList<long> aSuggestedRaiseBets);
	void HandleBetEvent(long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime);
	void HandleFoldEvent(bool aOutOfTime);
	void HandleShowHandEvent(IList<Card> aCards);
	void HandleChatEvent(int aSmiley);
	void HandlePlayerWearEvent(int aItemID);
	/// <summary>
	/// The consuming player is passed apart from this controller's own Player.
	/// </summary>
	void HandlePlayerConsumeEvent(int aItemID, Player aConsumingPlayer);
	void HandleRoundEndedEvent();
}
