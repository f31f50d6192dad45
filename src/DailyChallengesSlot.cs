/*
 * Drives one daily-challenge row: description, reward, progress text and the player's wealth
 * visuals. The claim button appears only when the challenge is finished and unclaimed. A click
 * subscribes to the controller's claim events and sends the request and an analytics event. On a
 * matching success the row fades its text and collapses its height. When that ends, it asks the
 * dialog to re-check its "all completed" label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class DailyChallengesSlot : MonoBehaviour
{
    [Header("References")]
    public Sprite SuccessBackground;

    public Text         description;
    public Text         reward;
    public Text         progress;
    public WealthStatusRibbon   WealthRibbon;
    public WealthStatusFrame    WealthFrame;
    public Image        WealthTitle;
    public Image        BackgroundImage;
    public GameObject   ButtonWait;
    public GameObject   ButtonClaim;
    public GameObject   FrameProgress;

    DailyChallengesDialog   _dailyChallengeDialog;
    AServDailyChallengesResponse.DailyChallengeInfo _dailyChallenge;
    LayoutElement           _dailyChallengeSlotElement;
    float               _slotDefaultHeight;

    public void WealthStatusButtonClicked()
    {
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.WealthStatusInfo, null, false);
    }

    /// <summary>
    /// Shows the waiting indicator in place of the button until the result comes back.
    /// </summary>
    public void ClaimButtonClicked()
    {
        ButtonWait.SetActive(true);
        ButtonClaim.SetActive(false);

        PokerIQLogic.Instance.UserInfoController.ClaimDailyChallengeSuccessEvent += HandleClaimDailyChallengeSuccessEvent;
        PokerIQLogic.Instance.UserInfoController.ClaimDailyChallengeFailedEvent += HandleClaimDailyChallengeFailedEvent;
        PokerIQLogic.Instance.UserInfoController.ClaimDailyChallengeReward(_dailyChallenge.key);

        // The analytics event records the challenge key, its param, and the wealth index derived
        // from the player's own score.
        SELRANEXAnalytics.SendEventAll("DailyChallengeFinished", new Dictionary<string, object>()
        {
            {"challenge", _dailyChallenge.key },
            {"wealthstatus", PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score).ToString() },
            {"param", _dailyChallenge.param }
        });
    }

    /// <summary>
    /// All slots share the controller's events, so each handler ignores keys for other challenges.
    /// </summary>
    private void HandleClaimDailyChallengeFailedEvent(string aDailyChallengeKey)
    {
        if (!aDailyChallengeKey.Equals(_dailyChallenge.key))
        {
            return;
        }

        PokerIQLogic.Instance.UserInfoController.ClaimDailyChallengeFailedEvent -= HandleClaimDailyChallengeFailedEvent;

        ButtonWait.SetActive(false);
        ButtonClaim.SetActive(true);
    }
    /// <summary>
    /// Refreshes the header's money display before the row starts hiding.
    /// </summary>
    private void HandleClaimDailyChallengeSuccessEvent(string aDailyChallengeKey)
    {
        if (!aDailyChallengeKey.Equals(_dailyChallenge.key))
        {
            return;
        }

        DailyChallengeNotification.Instance.HeaderCanvas.GetComponent<HeaderUIController>().MiniPlayerInfo.UpdateMoneyAfterDailyChallengeReward(); 
        PokerIQLogic.Instance.UserInfoController.ClaimDailyChallengeSuccessEvent -= HandleClaimDailyChallengeSuccessEvent;

        HideSlot();
    }

    /// <summary>
    /// Both tweens start after 0.5s. The text alpha goes from 1 to 0 in 0.5s, and the layout height
    /// shrinks from its default to 0 in 1s. Only the height tween triggers the cleanup.
    /// </summary>
    public void HideSlot()
    {
        ButtonWait.SetActive(false);
        ButtonClaim.SetActive(false);
        FrameProgress.SetActive(false);

        WealthFrame.gameObject.SetActive(false);
        WealthRibbon.gameObject.SetActive(false);
        WealthTitle.gameObject.SetActive(false);

        BackgroundImage.sprite = SuccessBackground;
        description.text = _dailyChallengeDialog.GetRandomClaimMessage();

        LeanTween.value(this.gameObject, FadeDescriptionText, 1, 0, 0.5f).setEase(LeanTweenType.easeInCubic).setDelay(0.5f);
        LeanTween.value(this.gameObject, ChangeSlotHeight, _slotDefaultHeight, 0, 1f).setEase(LeanTweenType.easeInCubic).setDelay(0.5f).setOnComplete(ClaimAnimationCleanup);
    }

    /// <summary>
    /// Only the alpha of the existing text colour changes, so the colour's RGB is kept.
    /// </summary>
    void FadeDescriptionText(float aAlpha)
    {
        Color newColor = description.color;
        newColor.a = aAlpha;
        description.color = newColor;
    }
    void ChangeSlotHeight(float aHeight)
    {
        _dailyChallengeSlotElement.minHeight = aHeight;
    }

    /// <summary>
    /// The dialog is looked up from the parent hierarchy rather than the stored reference. The null
    /// check lets the slot work when it is not under a DailyChallengesDialog.
    /// </summary>
    void ClaimAnimationCleanup()
    {
        this.gameObject.SetActive(false);
        if (GetComponentInParent<DailyChallengesDialog>() != null)
            GetComponentInParent<DailyChallengesDialog>().UpdateInformationLabel();
    }

    /// <summary>
    /// Reads the layout's default height each time, since this height is what HideSlot collapses
    /// from.
    /// </summary>
    public void Init(DailyChallengesDialog aDailyChallengeDialog, AServDailyChallengesResponse.DailyChallengeInfo aDailyChallenge)
    {
        _dailyChallengeDialog = aDailyChallengeDialog;
        _dailyChallenge = aDailyChallenge;

        _dailyChallengeSlotElement = GetComponent<LayoutElement>();
        _slotDefaultHeight = _dailyChallengeSlotElement.minHeight;

        description.text = DailyChallengeNotification.Instance.ConstructMessage(aDailyChallenge);
        reward.text = "Reward: " + PokerMisc.FormatChipAmountWithDollarSign((long)aDailyChallenge.chipreward);
        // A times value of 0 shows "Incomplete". At 1000 or more, only the counter is shown, with
        // a dollar sign for earn_wealth. Any other value shows the counter against the target, for
        // example 3/5.
        if (_dailyChallenge.times == 0)
            progress.text = "Incomplete";
        else if (_dailyChallenge.times >= 1000)
        {
            if(_dailyChallenge.key.Equals("earn_wealth"))
                progress.text = PokerMisc.FormatChipAmountWithDollarSign((long)_dailyChallenge.counter);
            else
                progress.text = PokerMisc.FormatChipAmount((long)_dailyChallenge.counter);
        }
        else
            progress.text = _dailyChallenge.counter + "/" + _dailyChallenge.times;

        ButtonClaim.SetActive(_dailyChallenge.finished && !_dailyChallenge.claimed);


        WealthRibbon.InitWithWealth(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
        WealthFrame.InitWithWealth(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);

        // The own user's profile picture is loaded into WealthTitle.
        ProfilePictureCache.Instance.LoadProfilePictureToImage(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser(), WealthTitle, null, false);
    }
}
