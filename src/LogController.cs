/*
 * Builds a running poker log by listening to round-model events and filling a RoundLogEntries
 * object for the round in play. A round-start or catch-up event creates a fresh entry holding
 * every player from the game model and announces it through NewLogCreatedEvent. Later deal, show,
 * fold and winner events write into that current entry. The first winner event of a round hooks
 * FinalizeRound to the game model's WaitEvent, so scoring and archiving happen when that wait
 * fires rather than once per pot. Finalized rounds go to the front of a short history list.
 */
using System.Collections.Generic;

public class LogController
{
    /// <summary>
    /// All handlers are attached here, so every deal and action event after construction is logged
    /// against whichever round is current at that moment.
    /// </summary>
    public LogController(IRoundModel aRoundModel, IGameModel aGameModel)
    {
        _roundModel = aRoundModel;
        _gameModel = aGameModel;
        _rounds = new List<RoundLogEntries>();

        _roundModel.ShowHandEvent += HandleShowHandEvent; 
        _roundModel.DealHandsEvent += HandleDealHandsEvent;
        _roundModel.DealFlopEvent += HandleDealFlopEvent;
        _roundModel.DealTurnEvent += HandleDealTurnEvent;
        _roundModel.DealRiverEvent += HandleDealRiverEvent;
        _roundModel.RoundStartedEvent += HandleRoundStartedEvent;
        _roundModel.CatchupEvent += HandleCatchupEvent;
        _roundModel.WinnerEvent += HandleWinnerEvent;
        _roundModel.FoldEvent += HandleFoldEvent;
    }

    public event PokerDelegates.LogEntriesHandler NewLogCreatedEvent;
    public event PokerDelegates.LogEntriesHandler LogFinalizedEvent;

    public const int MAX_LOG_HISTORY = 5;

    /// <summary>
    /// Finalized rounds, newest at index 0; the current round only joins this list in
    /// FinalizeRound.
    /// </summary>
    List<RoundLogEntries> _rounds;
    RoundLogEntries _currentRound;
    /// <summary>
    /// Counts round-start events for the running titles Round 1, Round 2 and so on; catch-up rounds
    /// do not advance it.
    /// </summary>
    int _roundIndex;

    IGameModel _gameModel;
    IRoundModel _roundModel;

    /// <summary>
    /// The counter is bumped before the title is built, so the first round is titled Round 1. Each
    /// player's own-player flag comes from comparing its slot key with the game model's own slot.
    /// </summary>
    void HandleRoundStartedEvent(string aRoundID, int aDealerIndex)
    {
        _roundIndex++;
        RoundLogEntries newEntries = new RoundLogEntries("Round " + _roundIndex);

        foreach(KeyValuePair<int, Player> player in _gameModel.Players)
        {
            newEntries.AddPlayer(player.Value, _gameModel.OwnSlot == player.Key);
        }

        AddNewRound(newEntries);
    }

    void HandleCatchupEvent(int aDealerIndex, IList<Card> aCardsOnTable, IList<Playing> aPlayerStates)
    {
        // A round joined part-way is titled by the game ID instead of a round number, and the
        // table cards already dealt are copied in: three or more cards set the flop from the first
        // three, a fourth sets the turn, a fifth the river.
        RoundLogEntries newEntries = new RoundLogEntries("" + _gameModel.GameID);
		
		foreach(KeyValuePair<int, Player> player in _gameModel.Players)
		{
			newEntries.AddPlayer(player.Value, _gameModel.OwnSlot == player.Key);
		}
		
        if (aCardsOnTable.Count >= 3) newEntries.TableCards.Flop = ((List<Card>)aCardsOnTable).GetRange(0, 3);
        if (aCardsOnTable.Count >= 4) newEntries.TableCards.Turn = aCardsOnTable[3];
        if (aCardsOnTable.Count >= 5) newEntries.TableCards.River = aCardsOnTable[4];
        
		AddNewRound(newEntries);    
	}

    /// <summary>
    /// Only replaces the current round and notifies listeners; the previous current round is not
    /// added to the history here.
    /// </summary>
    void AddNewRound(RoundLogEntries aNewEntry)
    {
        _currentRound = aNewEntry;
        if (NewLogCreatedEvent != null) NewLogCreatedEvent(_currentRound);
    }

    public RoundLogEntries CurrentRound
    {
        get { return _currentRound; }
    }

    public IList<RoundLogEntries> AllRounds
    {
        get { return _rounds; }
    }

    void HandleDealFlopEvent(IList<Card> aCards)
    {
        _currentRound.TableCards.Flop = aCards;
    }

    void HandleDealTurnEvent(Card aCard)
    {
        _currentRound.TableCards.Turn = aCard;
    }

    void HandleDealRiverEvent(Card aCard)
    {
        _currentRound.TableCards.River = aCard;
    }

    /// <summary>
    /// Cards are stored only when aOwnCards is given, and then always against the own slot;
    /// aToPlayers is not read.
    /// </summary>
    void HandleDealHandsEvent(IList<int> aToPlayers, IList<Card> aOwnCards)
    {
        if (aOwnCards != null) //this means own player
        {
            Player player = _gameModel.PlayerAtSlot(_gameModel.OwnSlot);
            _currentRound.EntryForPlayer(player).HandCards = aOwnCards as List<Card>;
        }
    }

    /// <summary>
    /// Unknown slots are ignored; a revealed hand overwrites any cards already stored for that
    /// player.
    /// </summary>
    void HandleShowHandEvent(int aPlayerIndex, IList<Card> aCards)
    {
        Player player = _gameModel.PlayerAtSlot(aPlayerIndex);
        if (player != null)
        {
            PlayerEntry entry = _currentRound.EntryForPlayer(player);
            entry.HandCards = aCards as List<Card>;
        }
    }

    /// <summary>
    /// This can fire once per pot, so the flag keeps FinalizeRound attached to WaitEvent only once
    /// per round. Each winner's AmountWon accumulates across calls, and a null aSidepot marks the
    /// main pot.
    /// </summary>
    void HandleWinnerEvent(IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems, 
        int aTotalPotSize, float aRakeAmount, int? aSidepot)
    {
        if (!_waitingToFinalize)
        {
            _waitingToFinalize = true;
            _gameModel.WaitEvent += FinalizeRound;
        }

        for(int i = 0; i < aWinnerIndexes.Count; ++i)
        {
            Player p = _gameModel.PlayerAtSlot(aWinnerIndexes[i]);
            if (p != null)
            {
                PlayerEntry entry = _currentRound.EntryForPlayer(p);
                entry.SetWinner(aSidepot==null, aWinAmount);
            }
        }
    }

    /// <summary>
    /// True from the first winner event until FinalizeRound runs, so repeated winner events do not
    /// subscribe twice.
    /// </summary>
    bool _waitingToFinalize;
    /// <summary>
    /// Detaches itself first so it runs once per round. The entry is finalized before it is
    /// archived and announced, so LogFinalizedEvent listeners already see scores and the sorted
    /// player list.
    /// </summary>
    void FinalizeRound(int aValue)
    {
        _waitingToFinalize = false;
        _gameModel.WaitEvent -= FinalizeRound;

        _currentRound.FinalizeEntry();

        // The new round goes to the front; once the count reaches MAX_LOG_HISTORY the last, oldest
        // entry is removed.
        _rounds.Insert(0, _currentRound);
        if (_rounds.Count >= MAX_LOG_HISTORY) _rounds.RemoveAt(_rounds.Count - 1);

        if (LogFinalizedEvent != null) LogFinalizedEvent(_currentRound);
    }

    /// <summary>
    /// Marks the player's entry as folded and bumps the round's fold counter that AllButOneFolded
    /// reads; unknown slots change nothing.
    /// </summary>
    void HandleFoldEvent(int aPlayerIndex, bool aOutOfTime)
    {
        Player player = _gameModel.PlayerAtSlot(aPlayerIndex);

        if (player != null)
        {
            PlayerEntry entry = _currentRound.EntryForPlayer(player);
            entry.Fold();
            _currentRound.IncreaseFoldCount();
        }
    }
}
