/*
 * Collects the delegate types that the poker code's events use, so publishers and subscribers
 * share one signature for each kind of notification. It holds no state or behaviour. Each nested
 * delegate fixes the arguments passed for one event, covering table-card and player log entries,
 * round flow, betting, winners, players, chat, lobby and pot updates.
 */
using System.Collections.Generic;
 
public class PokerDelegates
{    public delegate void TableCardsEntryHandler (TableCardsEntry aEntry);
    public delegate void PlayerEntryHandler (PlayerEntry aEntry);
    public delegate void CardsHandler (IList<Card> aCards);
    public delegate void CardHandler (Card aCard);
    public delegate void IntHandler (int aValue);
    public delegate void BoolHandler (bool aValue);
    public delegate void StringHandler (string aValue);
    public delegate void LongHandler (long aValue);
    public delegate void FloatHandler (float aValue);
    public delegate void RoundRunningHandler (int aDealerIndex);
    public delegate void RoundStartedHandler(string aRoundID, int aDealerIndex);
    /// <summary>
    /// aCardsOnTable lists the board cards already dealt in flop, turn, river order; the log code
    /// reads up to five of them.
    /// </summary>
    public delegate void CatchupHandler(int aDealerIndex, IList<Card> aCardsOnTable, IList<Playing> aPlayerStates);
    public delegate void BetHandler(int aPlayerIndex, long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime);
    public delegate void DailyChallengeDaysHandler(List<int> aDailyRewards, int aCurrentDay);
    public delegate void DailyChallengeBetHandler(int aReward, Card aChallengeCard);
    public delegate void FoldHandler(int aPlayerIndex, bool aOutOfTime);
    public delegate void TurnHandler(int aPlayerIndex, int aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, IList<long> aSuggestedRaiseBets, int aTurnMessageID);
    public delegate void VoidHandler();
    /// <summary>
    /// The log code treats a null aSidepot as a main-pot win and credits aWinAmount to each listed
    /// winner slot.
    /// </summary>
    public delegate void WinnerHandler(IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems, 
        int aTotalPotSize, float aRakeAmount, int? aSidepot);
    public delegate void ShowHandHandler(int aPlayerIndex, IList<Card> aCards);
 
    public delegate void PlayerJoinHandler(int aIndex, Player aPlayer);
    public delegate void PlayerStandUpHandler(int aIndex, Player aPlayer);
   
    public delegate void PlayerChipHandler(int aIndex, long aAmount);
    /// <summary>
    /// As used by the log code, aOwnCards is non-null only when the dealt hand belongs to the own
    /// player.
    /// </summary>
    public delegate void DealHandsHandler(IList<int> aToPlayers, IList<Card> aOwnCards);
    public delegate void DoubleResultHandler(bool aWin, List<Card> aCardChoices, int aSelectedCardIndex);
    public delegate void PayBlindsHandler(IList<Blind> aBlinds);
    public delegate void PlayerWearHandler(int aItemID, Player aPlayer);

    public delegate void PlayerConsumeHandler(int aItemID, IList<Player> aAffectedPlayers, Player aConsumingPlayer);
    public delegate void NotEnoughChipsHandler(long chipsNeeded, int aAmount);

    public delegate void SayHandler (int aUserID, int aIndex, int aSmiley);
 
    public delegate void SpectatorJoinHandler (Player aPlayer);
    public delegate void PlayersAtTableChangedHandler ();
    public delegate void TableHandler(IList<Table> aTables);
    public delegate void LevelHandler(IList<Level> aLevels);

    public delegate void PotHandler(MainPot aMainPot, IList<SidePot> aSidePots);
    /// <summary>
    /// Carries a whole round's log; used both when a round log is created and when it is finalized.
    /// </summary>
    public delegate void LogEntriesHandler (RoundLogEntries aEntries);

    public delegate void PlayerHandler(Player aValue, long aChips);

    public delegate void OwnTurnActionTakenDelegate(UIEventManager.UIElements aUIElement);
}
