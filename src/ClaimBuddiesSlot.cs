/*
 * Shows one pending buddy request and answers it. Init stores the player, fills in the name,
 * chips, flag and picture, and records the row's layout minimum height. Accepting or declining, by
 * click with an analytics event or by a simulate method without one, sends the answer through the
 * common controller and sets the result text and sprite. HideSlot then hides the info and, after a
 * one-second delay, fades the text and shrinks the row to zero height before deactivating it. The
 * dialog's bulk buttons skip rows whose BuddyInfo is inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IQ;

public class ClaimBuddiesSlot : MonoBehaviour
{
    [Header("UI Analytics Settings")]
    public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

    //-----------------------------------
    // References
    //-----------------------------------
    [Header("References")]
    public Sprite SuccessBackgroundAccepted;
    public Sprite SuccessBackgroundDeclined;

	//-----------------------------------
	// UI Elements
	//-----------------------------------
    [Header("UI Elements")]
    public GameObject BuddyInfo;
    public GameObject Divider;
    public Image BackgroundImage;
    public Image PlayerAvatar;
    public Image Flag;
    public WealthStatusRibbon WealthRibbon;
    public WealthStatusFrame WealthFrame;
    public Text SentDate;
    public Text PlayerName;
    public Text PlayerWealth;
    public Text SuccessText;
    public GameObject ButtonWait;
    public GameObject ButtonAccept;
    public GameObject ButtonDecline;

	private IQ.Player _buddyUser;
	/// <summary>
	/// The LayoutElement on this row, whose minHeight is animated to collapse it; Init must run
	/// before HideSlot.
	/// </summary>
	private LayoutElement _buddySlotElement;
    /// <summary>
    /// The minHeight captured in Init; it is the start value of the collapse.
    /// </summary>
    private float _slotDefaultHeight;

	//---------------------------------
	// Accept button clicked
	//---------------------------------
	public void AcceptButtonClicked()
	{
        //-- Send UI Analytics
        SELRANEXAnalytics.SendEventAll(
            "UIEvent",
            new Dictionary<string, object>() {
                { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.AcceptBuddyRequestClicked.ToString() } },
            false);

		AcceptBuddyRequest ();
	}

	//---------------------------------
	// Simulate accept button clicked
	//---------------------------------
	public void SimulateAcceptButtonClicked()
	{
		AcceptBuddyRequest ();
	}

    //---------------------------------
	// Decline button clicked
	//---------------------------------
	public void DeclineButtonClicked()
	{
        //-- Send UI Analytics
        SELRANEXAnalytics.SendEventAll(
            "UIEvent",
            new Dictionary<string, object>() {
                { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.DeclineBuddyRequestClicked.ToString() } },
            false);

		DeclineBuddyRequest ();
	}

    //-----------------------------------
    // Accept buddy request
    //-----------------------------------
    private void AcceptBuddyRequest()
    {

		// Sent first; the UI changes below do not wait for any reply.
		PokerIQLogic.Instance.CommonController.BuddyRequestAccept(_buddyUser.id);

        // Show Wait button, remove Accept/Decline buttons
        ButtonAccept.SetActive (false);
        ButtonDecline.SetActive (false);
        // HideSlot, called at the end of this method, deactivates the wait button again in the
        // same call.
        ButtonWait.GetComponentInChildren<Text>().text = "ACCEPTING...";
        ButtonWait.SetActive (true);

        // Set now and shown while the row collapses; FadeClaimText fades it out afterwards.
        SuccessText.text = "You and " + _buddyUser.firstName + " are now buddies!";
        BackgroundImage.sprite = SuccessBackgroundAccepted;

        HideSlot ();
    }

    //-----------------------------------
    // Decline buddy request
    //-----------------------------------
    private void DeclineBuddyRequest()
    {

		PokerIQLogic.Instance.CommonController.BuddyRequestReject(_buddyUser.id);

        // Show Wait button, remove Accept/Decline buttons
        ButtonAccept.SetActive (false);
        ButtonDecline.SetActive (false);
        ButtonWait.GetComponentInChildren<Text>().text = "DECLINING...";
        ButtonWait.SetActive (true);

        SuccessText.text = "Buddy request declined";
        BackgroundImage.sprite = SuccessBackgroundDeclined;

        HideSlot ();
    }

    //---------------------------------
    // Simulate decline button clicked
    //---------------------------------
    public void SimulateDeclineButtonClicked()
    {
        DeclineBuddyRequest ();
    }

    //---------------------------------
    // Background Button Clicked
    //---------------------------------
    public void BackgroundButtonClicked()
    {
        // Opens the mini profile for this row's player; Init must have stored _buddyUser.
        UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent(true, _buddyUser);
    }

    //-----------------------------------
    // Hide Slot
    //-----------------------------------
    public void HideSlot()
    {
        ButtonWait.SetActive (false);
        BuddyInfo.SetActive (false);

        // Both tweens start after one second: the text alpha goes from 1 to 0 in half a second,
        // while the height goes from the stored default to 0 over one second, so the row finishes
        // shrinking half a second after the text is gone.
        LeanTween.value (gameObject, FadeClaimText, 1, 0, 0.5f).setDelay (1).setEase (LeanTweenType.easeOutQuart);
        // Only this longer tween ends with the cleanup that deactivates the row.
        LeanTween.value (gameObject, ChangeSlotHeight, _slotDefaultHeight, 0, 1)
                 .setDelay (1)
                 .setEase (LeanTweenType.easeOutQuart)
                 .setOnComplete (ClaimAnimationCleanup);
    }

    //-----------------------------------
    // Fade text alpha over time
    //-----------------------------------
    private void FadeClaimText(float aAlpha)
    {
        var tempColor = SuccessText.color;
        tempColor.a = aAlpha;
        SuccessText.color = tempColor;
    }
  
    //-----------------------------------
    // Handle change in slot height
    //-----------------------------------
    private void ChangeSlotHeight(float aHeight)
    {
        _buddySlotElement.minHeight = aHeight;
    }

    //-----------------------------------
    // Cleanup after claim animation ends
    //-----------------------------------
    private void ClaimAnimationCleanup()
    {
        // Deactivated, not destroyed; the bulk buttons then skip it because it is inactive.
        gameObject.SetActive (false);
    }

    //---------------------------------
	// Init
	//---------------------------------
	public void Init (IQ.Player aBuddyUser)
	{
		_buddyUser = aBuddyUser;
		// GetComponent returns null when there is no LayoutElement, and the next line then throws,
		// so the row needs one.
		_buddySlotElement = GetComponent<LayoutElement>();
        _slotDefaultHeight = _buddySlotElement.minHeight;

		PlayerName.text = aBuddyUser.firstName;
        PlayerWealth.text = PokerMisc.FormatChipAmountWithDollarSign (aBuddyUser.Score);
		Flag.sprite = FlagSpriteReference.GetSprite(aBuddyUser.countryid);
        ProfilePictureCache.Instance.LoadProfilePictureToImage(aBuddyUser.picture, PlayerAvatar);
	}
}
