/*
 * Shows one buddy row with the player's name, chip score as a dollar amount, country flag and
 * cached profile picture, all set by Init. Pressing OK, directly or through
 * SimulateOkButtonClicked from the dialog's accept-all or decline-all, swaps the OK button for the
 * wait button and switches the background to the success sprite. It sends no request.
 */
using UnityEngine;
using UnityEngine.UI;
using IQ;

public class ClaimBuddiesAcceptedSlot: MonoBehaviour
{
    #region Public Members

    [Header("UI Analytics Settings")]
    public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

    [Header("References")]
    public Sprite SuccessBackground;

    [Header("UI Elements")]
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
    public GameObject ButtonOk;

    #endregion Public Members

    #region Private Members

    private IQ.Player _buddyUser;

    #endregion Private Members

    //---------------------------------
    // Ok button clicked
    //---------------------------------
    public void OkButtonClicked()
    {
        // Show Wait button, remove Ok button
        ButtonOk.SetActive (false);
        ButtonWait.SetActive (true);

        // The row stays visible after OK; unlike a ClaimBuddiesSlot, it is not collapsed.
        BackgroundImage.sprite = SuccessBackground;

    }

    //---------------------------------
    // Simulate ok button clicked
    //---------------------------------
    public void SimulateOkButtonClicked()
    {
        OkButtonClicked ();
    }

    //---------------------------------
    // Background Button Clicked
    //---------------------------------
    public void BackgroundButtonClicked()
    {
        // No action.
    }

    //---------------------------------
    // Init
    //---------------------------------
    public void Init (IQ.Player aBuddyUser)
    {
        _buddyUser = aBuddyUser;
        PlayerName.text = aBuddyUser.firstName;
        PlayerWealth.text = PokerMisc.FormatChipAmountWithDollarSign (aBuddyUser.Score);
        Flag.sprite = FlagSpriteReference.GetSprite(aBuddyUser.countryid);
        // The picture loads through the shared cache into PlayerAvatar; the wealth ribbon, frame
        // and date fields are not filled here.
        ProfilePictureCache.Instance.LoadProfilePictureToImage(aBuddyUser.picture, PlayerAvatar);
    }
}
