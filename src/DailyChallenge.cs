/*
 * Tracks one daily challenge and shows a progress or completion notification when the player model
 * reports that the challenge has advanced. The constructor subscribes to challenge updates. Each
 * update finds the entry with the same key, adopts it if it moved forward, and either notifies at
 * once or waits for the next winner reveal. Finishing a challenge ends the update subscription,
 * and StopListeningProgress drops both handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyChallenge
{    
    private AServDailyChallengesResponse.DailyChallengeInfo _dailyChallenge;
    /// <summary>
    /// Keys whose completion is shown at once. earn_wealth is in this list but not in the progress
    /// list, so its progress waits for a winner reveal when the player is seated.
    /// </summary>
    private List<string> _instantClaim = new List<string> { "use_any_emoticon", "use_specific_emoticon", "earn_wealth", "claim_freechips", "claim_gift" };
    private List<string> _instantProgress = new List<string> { "use_any_emoticon", "use_specific_emoticon", "claim_freechips", "claim_gift" };

    public DailyChallenge(AServDailyChallengesResponse.DailyChallengeInfo aDailyChallenge)
    {
        _dailyChallenge = aDailyChallenge;
        PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated += HandleDailyChallengesUpdated;
    }

    public void StopListeningProgress()
    {
        PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated -= HandleDailyChallengesUpdated;
        UIEventManager.Instance.WinnerRevealed -= HandleWinnerRevealedEvent;
    }

    private void HandleWinnerRevealedEvent()
    {
        if (_dailyChallenge.finished)
        {
            DailyChallengeNotification.Instance.ShowDailyChallengeCompleted(_dailyChallenge);
        }
        else
        {
            DailyChallengeNotification.Instance.ShowDailyChallengeProgress(_dailyChallenge);
        }

        // Unsubscribes itself, so each deferred subscription yields one notification.
        UIEventManager.Instance.WinnerRevealed -= HandleWinnerRevealedEvent;
    }

    private void HandleDailyChallengesUpdated(bool aMajor)
    {
        bool found = false;
        foreach (AServDailyChallengesResponse.DailyChallengeInfo dc in PokerIQLogic.Instance.PlayerModel.DailyChallenges)
        {
            if (dc.key.Equals(_dailyChallenge.key))
            {
                found = true;

                // Skips stale or settled data, such as an unfinished entry whose counter did not
                // rise (local 3, incoming 3) or one already claimed. The return exits the whole
                // handler, so the not-found check below is not reached.
                if ((!dc.finished && dc.counter <= _dailyChallenge.counter) || dc.claimed || (_dailyChallenge.finished && !dc.claimed))
                {
                    return;
                }
                _dailyChallenge = dc;
            }
        }
        if (!found)
        {
            StopListeningProgress();
        }
        else
        {
            if (_dailyChallenge.finished)
            {
                if (_instantClaim.Contains(_dailyChallenge.key))
                {
                    DailyChallengeNotification.Instance.ShowDailyChallengeCompleted(_dailyChallenge);
                }
                else
                {
                    UIEventManager.Instance.WinnerRevealed += HandleWinnerRevealedEvent;
                }
                PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated -= HandleDailyChallengesUpdated;
            }
            else if (PokerIQLogic.Instance.GameModel.OwnPlayer != null && !PokerIQLogic.Instance.GameModel.IsSpectating)
            {
                if (_instantProgress.Contains(_dailyChallenge.key))
                {
                    DailyChallengeNotification.Instance.ShowDailyChallengeProgress(_dailyChallenge);
                }
                else
                {
                    UIEventManager.Instance.WinnerRevealed += HandleWinnerRevealedEvent;
                }
            }
            else
            {
                DailyChallengeNotification.Instance.ShowDailyChallengeProgress(_dailyChallenge);
            }
        }
    }
}
