/*
 * Lists the player's daily challenges that are not yet finished-and-claimed, and counts down to
 * the next set. Init subscribes for one update, asks for fresh data, and at once builds slots from
 * the data already held. The update handler rebuilds the slots and resets the countdown. Update
 * then lowers that countdown every frame. The "all completed" label is shown only when no slot in
 * the container is active.
 */
using UnityEngine;
using UnityEngine.UI;
using SeldeTiaEngine.CoreClasses;

public class DailyChallengesDialog : AbstractPokerDialog
{
    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.DailyChallenges; } }

    [Header("References")]
    public GameObject DailyChallengeSlot;

    [Header("UI Elements")]
    public Transform ChallengeContainer;
    public Text InformationLabel;
    public Text TimeLeft;

    [HideInInspector]
    public string[] ClaimRewardMessages = new string[]{
        "Claimed!",
        "Cash claimed!",
        "Got it!",
        "Mo' money!",
        "Keep it going!"
    };

    /// <summary>
    /// Seconds until new challenges, lowered by Time.deltaTime every frame. It is set only when an
    /// update arrives.
    /// </summary>
    float   _timeUntilNextChallenges;
    bool    _challengeRequestMade;

    public void Update()
    {
        _timeUntilNextChallenges -= Time.deltaTime;

        // The label text is refreshed only while the label is visible. The time-left text is
        // refreshed every frame.
        if (InformationLabel.gameObject.activeInHierarchy)
            UpdateInformationLabel();
        UpdateTimeLeft();
    }

    public void CloseButtonClicked()
    {
        HideDialog();
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the index stays within the array.
    /// </summary>
    public string GetRandomClaimMessage()
    {
        return ClaimRewardMessages[Random.Range(0, ClaimRewardMessages.Length)];
    }

    /// <summary>
    /// Writes the text first, then shows the label and hides it again if any child slot is active.
    /// It ends up visible only when every slot is hidden or there are none.
    /// </summary>
    public void UpdateInformationLabel()
    {
        // The countdown is rounded up, so 59.2 seconds left shows as 60 seconds.
        InformationLabel.text = "You have completed all challenges for today.\nChallenge yourself again in " + LgDateTime.SecondsToHms(Mathf.CeilToInt(_timeUntilNextChallenges));

        InformationLabel.gameObject.SetActive(true);
        for (int i = 0; i < ChallengeContainer.childCount; i++)
        {
            if (ChallengeContainer.GetChild(i).gameObject.activeInHierarchy)
            {
                InformationLabel.gameObject.SetActive(false);
                break;
            }
        }
    }
    void UpdateTimeLeft()
    {
        TimeLeft.text = "Time left: " + LgDateTime.SecondsToHms(Mathf.CeilToInt(_timeUntilNextChallenges));
    }

    /// <summary>
    /// Destroys the current slots and creates one per challenge. Finished challenges that are not
    /// yet claimed are included, and their claim button is shown.
    /// </summary>
    void SetChallenges()
    {
        for (int i = 0; i < ChallengeContainer.childCount; i++)
            Destroy(ChallengeContainer.GetChild(i).gameObject);

        foreach (AServDailyChallengesResponse.DailyChallengeInfo dailyChallenge in PokerIQLogic.Instance.PlayerModel.DailyChallenges)
        {
            if (dailyChallenge.finished && dailyChallenge.claimed)
                continue;

            GameObject challengeObject = Instantiate(DailyChallengeSlot);

            challengeObject.transform.SetParent(ChallengeContainer, false);

            challengeObject.GetComponent<DailyChallengesSlot>().Init(this, dailyChallenge);
        }

        UpdateInformationLabel();
    }

    /// <summary>
    /// Builds slots from cached data before the request's answer arrives. The answer then triggers
    /// a second build.
    /// </summary>
    public override void Init(PokerDialogParameters aParams = null)
    {
        PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated += HandleDailyChallengesUpdated;
        PokerIQLogic.Instance.UserInfoController.RequestDailyChallenges();

        SetChallenges();
    }

    /// <summary>
    /// Removes the subscription in case the dialog is destroyed before the requested update
    /// arrives.
    /// </summary>
    public void OnDestroy()
    {
        PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated -= HandleDailyChallengesUpdated;
    }

    /// <summary>
    /// Unsubscribes itself, so each Init leads to at most one rebuild.
    /// </summary>
    private void HandleDailyChallengesUpdated(bool aValue)
    {
        PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated -= HandleDailyChallengesUpdated;
        _challengeRequestMade = false;
        // One second is added to the server value, so 3600 becomes 3601.
        _timeUntilNextChallenges = PokerIQLogic.Instance.PlayerModel.DailyChallengesSecondsLeft + 1; //Add one sec to counter possible time sync issues / calculation flaws
        SetChallenges();
    }
}
