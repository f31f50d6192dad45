/*
 * Tracks one poker round and forwards each incoming round action to listeners as an event. Besides
 * the events, it keeps the dealer seat, the paid blinds, whether the local player is to act, and a
 * set of seats still in the hand. StartRound, PayBlinds, DealHands, Fold, WinnerFound and
 * CatchupExistingRound change that set. RoundAlreadyRunning and CatchupExistingRound together
 * restore state for a round already in progress. The card, pot and item methods only pass their
 * arguments on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoundModel : IRoundModel
{
    #region Events
    public event PokerDelegates.RoundStartedHandler RoundStartedEvent;
    public event PokerDelegates.PayBlindsHandler PayBlindsEvent;
    public event PokerDelegates.DealHandsHandler DealHandsEvent;
    public event PokerDelegates.StringHandler OwnHandTypeChangedEvent;
    public event PokerDelegates.TurnHandler TurnEvent;
    public event PokerDelegates.BetHandler BetEvent;
    public event PokerDelegates.FoldHandler FoldEvent;
    public event PokerDelegates.CardsHandler DealFlopEvent;
    public event PokerDelegates.CardHandler DealTurnEvent;
    public event PokerDelegates.CardHandler DealRiverEvent;
    public event PokerDelegates.WinnerHandler WinnerEvent;
    public event PokerDelegates.ShowHandHandler ShowHandEvent;
    public event PokerDelegates.PotHandler PotUpdatedEvent;
    public event PokerDelegates.RoundRunningHandler RoundRunningEvent;
    public event PokerDelegates.CatchupHandler CatchupEvent;
    public event PokerDelegates.VoidHandler MainPotFreeItemSpawnEvent;
    public event PokerDelegates.VoidHandler OwnTurnChangedEvent;
    public event PokerDelegates.LongHandler MainPotItemsBrokeToChipsEvent;
    public event PokerDelegates.VoidHandler RoundEndingNotifyEvent;
    #endregion

    private bool _ownTurn;
    private int _turnMessageID;
    private string _ownHandType;
    private int _dealerIndex;

    private List<Blind> _paidBlinds;
    private Dictionary<int, Blind> _paidBlindsDict;

    /// <summary>
    /// Holds seat indexes still in the hand. Seats are added on start, blinds and deal, removed on
    /// fold, rebuilt on catch-up, and cleared when a main-pot winner is announced.
    /// </summary>
    private HashSet<int> activePlayers;
    
    private GameModel _gameModel;

    #region Custom Properties

    public bool OwnTurn
    {
        get { return _ownTurn; }
        // Raises OwnTurnChangedEvent only when the value actually flips, so the repeated false
        // assignments from every bet and fold stay silent.
        private set
        {
            bool oldValue = _ownTurn;
            _ownTurn = value;
            if (oldValue != _ownTurn && OwnTurnChangedEvent != null)
            {
                OwnTurnChangedEvent();
            }
        }
    }

    public int TurnMessageID { get { return _turnMessageID; } }
    #endregion

    /// <summary>
    /// These handlers are subscribed before any outside listener can be, and multicast events run
    /// handlers in subscription order. So OwnTurn and TurnMessageID are already updated when other
    /// TurnEvent, BetEvent and FoldEvent listeners run.
    /// </summary>
    public RoundModel()
    {
        TurnEvent += RoundModel_TurnEvent;
        // Any player's bet or fold ends the local turn, not only the local player's own action.
        BetEvent += (aPlayerIndex, aBetAmount, aFortuneItems, aIsRaise, aOutOfTime) => EndOwnTurn();
        FoldEvent += (aPlayerIndex, aOutOfTime) => EndOwnTurn();
        OwnTurnChangedEvent += () =>
        {
            UnityEngine.Debug.LogFormat("Own turn changed. It is {0} my turn.", OwnTurn ? string.Empty : "not");
        };

        activePlayers = new HashSet<int>();
    }

    private void EndOwnTurn()
    {
        OwnTurn = false;
    }

    private void RoundModel_TurnEvent(int aPlayerIndex, int aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, IList<long> aSuggestedRaiseBets, int aTurnMessageID)
    {
        // A turn for another seat also sets OwnTurn to false. TurnMessageID keeps the value from
        // the last local turn.
        OwnTurn = aPlayerIndex == PokerIQLogic.Instance.GameModel.OwnSlot;
        if (OwnTurn)
        {
            _turnMessageID = aTurnMessageID;
        }
    }

    public void StartRound(string aRoundID, int aDealerIndex)
    {
        _dealerIndex = aDealerIndex;

        activePlayers.Clear();

        activePlayers.Add(aDealerIndex);

        if (RoundStartedEvent != null)
        {
            RoundStartedEvent(aRoundID, aDealerIndex);
        }
    }

    public void PayBlinds(List<Blind> aBlinds)
    {
        _paidBlinds = aBlinds;

        _paidBlindsDict = new Dictionary<int, Blind>();

        foreach (var blind in _paidBlinds)
        {
            // Keyed by seat, so a second blind for the same index overwrites the first in this
            // lookup, while PaidBlinds keeps both.
            _paidBlindsDict[blind.index] = blind;

            activePlayers.Add(blind.index);
        }

        if (PayBlindsEvent != null)
        {
            PayBlindsEvent(aBlinds);
        }

    }

    public void DealHands(List<int> aToPlayers, List<Card> aOwnCards)
    {
        foreach (var player in aToPlayers)
        {
            activePlayers.Add(player);
        }

        if (DealHandsEvent != null)
        {
            DealHandsEvent(aToPlayers, aOwnCards);
        }
    }

    public void Turn(int aPlayerIndex, int aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, List<long> aSuggestedRaiseBets, int aTurnMessageID)
    {
        // Listeners receive one second less than was passed in; for example, 15 becomes 14.
        aSeconds--;

        if (TurnEvent != null)
        {
            TurnEvent(aPlayerIndex, aSeconds, aMinBet, aMaxBet, aMaxFortuneBet, aSuggestedRaiseBets, aTurnMessageID);
        }
    }

    public void Bet(int aPlayerIndex, long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime)
    {
        if (BetEvent != null)
        {
            BetEvent(aPlayerIndex, aBetAmount, aFortuneItems, aIsRaise, aOutOfTime);
        }
    }

    public void Fold(int aPlayerIndex, bool aOutOfTime)
    {
        activePlayers.Remove(aPlayerIndex);
        if (FoldEvent != null)
        {
            FoldEvent(aPlayerIndex, aOutOfTime);
        }
    }

    public void DealFlopCards(List<Card> aCards)
    {
        if (DealFlopEvent != null)
        {
            DealFlopEvent(aCards);
        }
    }

    public void DealTurnCard(Card aCard)
    {
        if (DealTurnEvent != null)
        {
            DealTurnEvent(aCard);
        }
    }

    public void DealRiverCard(Card aCard)
    {
        if (DealRiverEvent != null)
        {
            DealRiverEvent(aCard);
        }
    }

    public void WinnerFound(IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int? aSidepot, int aTotalPotSize, float aRakeAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems)
    {
        // A null or negative side-pot value clears the active set. A win for side pot 0 or higher
        // leaves the set intact.
        if (aSidepot == null || aSidepot.Value < 0)
        {
            activePlayers.Clear();
        }


        if (WinnerEvent != null)
        {
            // The forwarded argument order differs from this method's own. Extra gold and items
            // come before total pot size and rake, and the side pot comes last.
            WinnerEvent(aWinnerIndexes, aWinningHand, aWinnerCards, aWinAmount, aExtraGold, aExtraItems, aTotalPotSize, aRakeAmount, aSidepot);
        }
    }

    public void ShowHand(int aPlayerIndex, IList<Card> aCards)
    {
        if (ShowHandEvent != null)
        {
            ShowHandEvent(aPlayerIndex, aCards);
        }
    }

    public void UpdatePot(MainPot aMainPot, List<SidePot> aSidePots)
    {
        if (PotUpdatedEvent != null)
        {
            PotUpdatedEvent(aMainPot, aSidePots);
        }
    }

    public void RoundAlreadyRunning(int aDealerIndex)
    {
        _dealerIndex = aDealerIndex;

        if (RoundRunningEvent != null)
        {
            RoundRunningEvent(_dealerIndex);
        }
    }

    public void CatchupExistingRound(IList<Card> aCardsOnTable, IList<Playing> aPlayerStates)
    {
        // Clears first so the set matches aPlayerStates exactly, minus the folded seats.
        activePlayers.Clear();

        foreach (Playing playerState in aPlayerStates)
        {
            if (playerState.fold) continue;

            activePlayers.Add(playerState.index);
        }

        if (CatchupEvent != null)
        {
            // Passes _dealerIndex as last set by StartRound or RoundAlreadyRunning, so one of
            // those must have run for the dealer to be correct.
            CatchupEvent(_dealerIndex, aCardsOnTable, aPlayerStates);
        }
    }

    public void MainPotFreeItemSpawn()
    {
        if (MainPotFreeItemSpawnEvent != null)
        {
            MainPotFreeItemSpawnEvent();
        }
    }

    public void MainPotItemsToChips(long extrachips)
    {
        if (MainPotItemsBrokeToChipsEvent != null)
        {
            MainPotItemsBrokeToChipsEvent(extrachips);
        }
    }

    public void RoundEnding()
    {
        if (RoundEndingNotifyEvent != null)
        {
            RoundEndingNotifyEvent();
        }
    }

    #region IModel

    public string OwnHandType
    {
        get { return _ownHandType; }
        // Unlike OwnTurn, this raises OwnHandTypeChangedEvent on every assignment, even when the
        // value is unchanged.
        set { _ownHandType = value; if (OwnHandTypeChangedEvent != null) { OwnHandTypeChangedEvent(_ownHandType); } }
    }

    public int CurrentDealer { get { return _dealerIndex; } }
    public List<Blind> PaidBlinds { get { return _paidBlinds; } }

    /// <summary>
    /// Returns null for a seat that paid no blind. PayBlinds must have run first, because it
    /// creates the lookup. StartRound does not reset the lookup, so it keeps the previous round's
    /// blinds until the next PayBlinds.
    /// </summary>
    public Blind BlindAtSlot(int aSlot)
    {
        if (_paidBlindsDict.ContainsKey(aSlot))
        {
            return _paidBlindsDict[aSlot];
        }

        return null;
    }

    public bool isActivePlayer(int index)
    {
        return activePlayers.Contains(index);
    }

    #endregion
}
