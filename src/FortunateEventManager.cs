/*
 * Watches the round, fortune and score models and raises "fortunate" events. These cover a
 * leaderboard climb into a top rank, winning a rare, exclusive or unique fortune item, a pot above
 * 100 times the largest blind, a full house or better, and a third consecutive win. The
 * constructor subscribes to all three models. The blind and fortune handlers refresh the state
 * that the winner handler reads afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FortunateEventManager
{
    private const int MAX_BLIND_MULTIPLY = 100;

    private IRoundModel _roundModel;

    private FortuneModel _fortuneModel;

    private IQ.ScoreModel _scoreModel;

    private int ConsecutiveWins       = 0;
    /// <summary>
    /// The streak event fires only when the count equals this value exactly, so a fourth straight
    /// win does not fire it again; any lost round resets the count.
    /// </summary>
    private const int   ConsecutiveWinsThreshold = 3;

    /// <summary>
    /// Stays 0 until the first blinds are paid, so before that any positive win exceeds the pot
    /// threshold.
    /// </summary>
    private int MaxBlind = 0;

    private List<Fortune> TriggeringFortunes;

    public event PokerDelegates.VoidHandler             WinStreakEvent;
    public event PokerDelegates.VoidHandler        FortunateFortuneEvent;
    public event PokerDelegates.VoidHandler        FortunateWinHandEvent;
    public event PokerDelegates.VoidHandler      FortunateWinPotAmountEvent;
    public event System.Action<IQ.ScoreModel.ScoreType, int>  FortunateLeaderBoardTop;

    public FortunateEventManager(IRoundModel aRoundModel, FortuneModel aFortuneModel)
    {
        _roundModel = aRoundModel;
        _fortuneModel = aFortuneModel;
        // Taken from the singleton, so PokerIQLogic must be initialized before this constructor
        // runs.
        _scoreModel = PokerIQLogic.Instance.IQFront.scoreModel;

        TriggeringFortunes = new List<Fortune>();

        _roundModel.WinnerEvent += _roundModel_WinnerEvent;
        _roundModel.PayBlindsEvent += _roundModel_PayBlindsEvent;
        _fortuneModel.ChangedEvent += _fortuneModel_ChangedEvent;
        _scoreModel.OwnPositionChangedEvent += _scoreModel_OwnPositionChangedEvent;
    }

    void _scoreModel_OwnPositionChangedEvent(IQ.ScoreModel.ScoreType aType, int? aOldPosition, int? aNewPosition)
    {
        // Leaving the leaderboard never raises an event.
        if(!aNewPosition.HasValue) return;
        // Only improvements continue, meaning a smaller position number; a move from 5 to 5 or
        // from 5 to 8 returns here.
        if(aOldPosition.HasValue && (aOldPosition.HasValue & aNewPosition.HasValue && aOldPosition.GetValueOrDefault() <= aNewPosition.GetValueOrDefault())) return;

        var position = aNewPosition.HasValue ? aNewPosition.Value : 0;

        if(!aOldPosition.HasValue || (aOldPosition.HasValue && aOldPosition.GetValueOrDefault() > 1))
        {
            // Positions 1, 2, 3 and 10 fire for WORLD or COUNTRY whenever reached. Other positions
            // go to the Top-100 check, so a move from 12 to 5 fires nothing, while 12 to 10 fires.
            switch(position)
            {
                case 1:
                case 2:
                case 3:
                case 10:
                {
                    if(aType == IQ.ScoreModel.ScoreType.WORLD || aType == IQ.ScoreModel.ScoreType.COUNTRY)
                    {
                        Debug.LogFormat("FortunateEventManager]: Fortunate leaderboard Top-10 event (type: {0}, position: {1})", System.Enum.GetName(typeof(IQ.ScoreModel.ScoreType), aType), position);
                        if(FortunateLeaderBoardTop != null) FortunateLeaderBoardTop(aType, position);
                    }             

                    break;
                }
                default:
                {
                    if(aType == IQ.ScoreModel.ScoreType.WORLD || aType == IQ.ScoreModel.ScoreType.COUNTRY)
                    {
                        // Fires only when crossing into the top 100 from outside it or from
                        // unranked; 150 to 40 fires, but 60 to 40 does not.
                        if(!aOldPosition.HasValue || (aOldPosition.HasValue && aOldPosition.GetValueOrDefault() > 100))
                        {
                            if(position <= 100)
                            {
                                Debug.LogFormat("FortunateEventManager]: Fortunate leaderboard Top-100 event (type: {0}, position: {1})", System.Enum.GetName(typeof(IQ.ScoreModel.ScoreType), aType), position);
                                if(FortunateLeaderBoardTop != null) FortunateLeaderBoardTop(aType, position);
                            }
                        }
                    }

                    break;
                }
            }
        }
    }

    void _roundModel_PayBlindsEvent(IList<Blind> aBlinds)
    {
        // Keeps the largest blind of the latest payment as the base for the big-pot threshold.
        MaxBlind = aBlinds.Max(blind => blind.amount);
    }

    void _fortuneModel_ChangedEvent()
    {
        // Rebuilt on every fortune change; Union drops fortunes that appear in more than one type
        // list.
        TriggeringFortunes = _fortuneModel.GetFortunes(Fortune.Type.Rare).Union(_fortuneModel.GetFortunes(Fortune.Type.Exclusive)).Union(_fortuneModel.GetFortunes(Fortune.Type.Unique)).ToList();
    }

    void _roundModel_WinnerEvent(IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems, int aTotalPotSize, float aRakeAmount, int? aSidepot)
    {
        // Any round whose winners include our own slot, a split pot included, extends the streak.
        if(aWinnerIndexes.Contains(PokerIQLogic.Instance.GameModel.OwnSlot))
        {
            ConsecutiveWins++;
        }
        else
        {
            ConsecutiveWins = 0;
        }

        foreach(Fortune triggeringFortune in TriggeringFortunes)
        {
            if(aExtraItems != null)
            {
                // A match is made by fortune id. The break sits inside the subscriber check, so
                // the event is raised at most once per round when someone listens.
                if(aExtraItems.Find(extraItem => extraItem.id == triggeringFortune.id) != null)
                {
                    Debug.LogFormat("FortunateEventManager]: Triggering fortune event (fortune: '{0}')", triggeringFortune);
                    if(FortunateFortuneEvent != null)
                    {
                        FortunateFortuneEvent();
                        break;
                    }
                }
            }
        }

        // Example: a largest blind of 20 gives a threshold of 2000, so a win of 2001 fires and
        // 2000 does not.
        if(aWinAmount > MaxBlind * MAX_BLIND_MULTIPLY)
        {
            Debug.LogFormat("FortunateEventManager]: Fortunate win pot amount event (win amount: {0}$)", aWinAmount);
            if(FortunateWinPotAmountEvent != null) FortunateWinPotAmountEvent();
        }

        // Any hand value at or above the full-house constant counts.
        if(aWinningHand >= Score.FULL_HOUSE)
        {
            Debug.LogFormat("FortunateEventManager]: Fortunate winning hand (hand: '{0}')", aWinningHand);
            if(FortunateWinHandEvent != null) FortunateWinHandEvent();
        }

        if(ConsecutiveWins == ConsecutiveWinsThreshold)
        {
            Debug.LogFormat("[FortunateEventManager]: Consecutive wins: {0}/{1} (WinStreakEvent)", ConsecutiveWins, ConsecutiveWinsThreshold);
            if(WinStreakEvent != null) WinStreakEvent();
        }
    }
}
