/*
 * Shows a popup for a completed daily challenge, with a money counter. The counter can count the
 * chip reward down to zero, frame by frame, once the popup has fully scaled in. DestroySelf
 * removes the popup from the notification queue before destroying it.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;

public class DailyChallengePopupCompleted : MonoBehaviour
{
    public TextMeshProUGUI DailyChallengeText;
    public Text MoneyCounter;

    private AServDailyChallengesResponse.DailyChallengeInfo _dailyChallenge;

    void Awake()
    {
    }

    public void SetDailyChallenge(AServDailyChallengesResponse.DailyChallengeInfo aDailyChallenge)
    {
        _dailyChallenge = aDailyChallenge;
    }

    public AServDailyChallengesResponse.DailyChallengeInfo GetDailyChallenge()
    {
        return _dailyChallenge;
    }

    public void SetText(string aText)
    {
        DailyChallengeText.text = aText;
    }

    public void SetMoneyCounter(string aText)
    {
        MoneyCounter.text = aText;
    }

    /// <summary>
    /// Removes the popup from the queue before Destroy, so the queue never holds a destroyed
    /// object.
    /// </summary>
    public void DestroySelf()
    {
        DailyChallengeNotification.Instance.RemoveCompleteAnimationFromQueue(this.gameObject);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Reacts only to the claimed key that matches this popup's challenge.
    /// </summary>
    private void HandleClaimDailyChallengeSuccessEvent(string aValue)
    {
        if (!_dailyChallenge.key.Equals(aValue))
            return;
        StartCoroutine(AnimateMoneyCounterCoroutine());
    }
    public void FireAnimateMoneyCounterCoroutine() { }
       
    /// <summary>
    /// Counts the display down from chipreward in steps of one thirtieth, rounded down. For
    /// example, 3000 drops by 100 per frame and reaches 0 after 30 frames.
    /// </summary>
    private IEnumerator AnimateMoneyCounterCoroutine()
    {
        long money = _dailyChallenge.chipreward;
        long _updateStep = money / 30;

        // Begin animation only when popup is fully shown
        while (MoneyCounter.transform.localScale.y != 1)
            yield return new WaitForEndOfFrame();

        // Wait a little more
        float waitTime = 0.5f;
        while (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The header's own money display is updated before the countdown starts.
        DailyChallengeNotification.Instance.HeaderCanvas.GetComponent<HeaderUIController>().MiniPlayerInfo.UpdateMoneyAfterDailyChallengeReward(); 

        while (money > 0)
        {
            money -= _updateStep;
            // Clamps the last step, so the final text shows 0 rather than a negative amount.
            if (money < 0)
                money = 0;

            MoneyCounter.text = PokerMisc.FormatChipAmountWithDollarSign(money);

            yield return new WaitForEndOfFrame();
        }
    }

}
