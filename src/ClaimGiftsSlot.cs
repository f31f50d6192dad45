/*
 * Drives one row of the claim-gifts list, showing who sent a gift and its chip value, and running
 * its claim. A click marks the gift pending in the owning ClaimGiftsDialog and subscribes to the
 * shared accept-gift controller's success and failure events before the request is sent. A
 * matching success collapses the row with two LeanTween animations. When they finish, the row
 * hands itself back to the dialog. A failure restores the claim button. Rows are reused: Init
 * captures the prefab's sprite and height once, and ResetUI restores them before each new gift is
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IQ.JSON;

public class ClaimGiftsSlot : MonoBehaviour
{
    [Header("UI Analytics Settings")]
    public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

    [Header("References")]
    public Sprite SuccessBackground;

    ClaimGiftsDialog    _claimGiftsDialog;

    [Header("UI Elements")]
    public GameObject   Divider;
    public Image        BackgroundImage;
    public Image        PlayerAvatar;
    public WealthStatusRibbon   WealthRibbon;
    public WealthStatusFrame WealthFrame;
    public Text         SentDate;
    public Text         PlayerName;
    public Text         GiftValue;
    public GameObject   FriendInfo;
    public GameObject   ButtonWait;
    public GameObject   ButtonClaim;
    public Text         ButtonClaimLabel;
    public Text         GiftClaimedText;
   
    [HideInInspector]
    public bool         GiftAccepted;
    private bool        _forceGiftListRefresh;

    // private members
    private GiftInfo     _gift;
    private IQUserResponse  _userResponse;
    private LayoutElement   _giftSlotElement;
    private float           _slotDefaultHeight;
    private Sprite          _defaultBackground;
    private CanvasGroup     _giftClaimedGroup;

    /// <summary>
    /// Subscribes to both result events before calling AcceptGift, so a result raised during that
    /// call is still handled.
    /// </summary>
    public void ClaimButtonClicked()
    {
        // A repeated click while the claim is pending, or after it succeeded, does nothing.
        if (GiftAccepted)
            return;

        // Add UI Even Tracking to the SELRANEXAnalytics
        SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> {
            {AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.ClaimGiftClicked.ToString() }
        });

        // The dialog is told the gift is pending here, and is told it is no longer pending in the
        // failure handler.
        _claimGiftsDialog.ClaimGiftPending(_gift.id, true);

        GiftAccepted = true;
        ButtonClaim.SetActive(false);

        PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent += HandleAcceptGiftFailedEvent;
        PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent += HandleAcceptGiftSuccessEvent;

        PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGift(_gift.id);
    }

    /// <summary>
    /// Switches the row to its success look and then animates it away. The text is shown at full
    /// alpha and fades to 0 over 0.5s after a 1s delay. Over the same delay the layout height drops
    /// from its default to 0 in 1s. Only the height tween ends in ClaimAnimationCleanup.
    /// </summary>
    public void HideSlot()
    {
        FriendInfo.SetActive(false);
        GiftValue.gameObject.SetActive(false);
        ButtonWait.SetActive(false);

        BackgroundImage.sprite = SuccessBackground;
        GiftClaimedText.text = _claimGiftsDialog.GetClaimComment().ToUpper();

        _giftClaimedGroup.alpha = 1;
        LeanTween.value(_giftClaimedGroup.gameObject, FadeClaimText, 1, 0, 0.5f).setEase(LeanTweenType.easeInCubic).setDelay(1f);

        LeanTween.value(this.gameObject, ChangeSlotHeight, _slotDefaultHeight, 0, 1f).setEase(LeanTweenType.easeInCubic).setDelay(1).setOnComplete(ClaimAnimationCleanup);
    }

    /// <summary>
    /// Every row that has a claim pending listens to the same controller, and one response can list
    /// several ids. A row reacts only if its own gift id is among them.
    /// </summary>
    public void HandleAcceptGiftSuccessEvent(IQAcceptGiftResponse aResponse)
    {
        bool giftClaimed = false;
        // check if this response concerns the gift this object handles
        for(int i = 0; i < aResponse.gift_ids.Length; i++)
        {
            if (aResponse.gift_ids[i] == _gift.id)
            {
                giftClaimed = true;
                break;
            }
        }
        // On a response for other gifts this row stays subscribed, so it can still catch its own
        // result later.
        if (!giftClaimed)
            return;

        PokerIQLogic.Instance.IQFront.giftListController.RequestGiftList(86400, PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id); 

        PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent -= HandleAcceptGiftFailedEvent;
        PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent -= HandleAcceptGiftSuccessEvent;

        HideSlot();
    }

    /// <summary>
    /// The failure event carries no gift id, so every row that is waiting at that moment reverts.
    /// Each such row unsubscribes and shows the claim button again, labelled TRY AGAIN.
    /// </summary>
    public void HandleAcceptGiftFailedEvent()
    {
        PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent -= HandleAcceptGiftFailedEvent;
        PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent -= HandleAcceptGiftSuccessEvent;

        _claimGiftsDialog.ClaimGiftPending(_gift.id, false);

        GiftAccepted = false;
        _forceGiftListRefresh = false;
        ButtonClaim.SetActive(true);
        ButtonClaimLabel.text = "TRY AGAIN";
    }

    /// <summary>
    /// Used as the LeanTween update callback, so the surrounding layout shrinks frame by frame with
    /// the row.
    /// </summary>
    void ChangeSlotHeight(float aHeight)
    {
        _giftSlotElement.minHeight = aHeight;
    }

    void FadeClaimText(float aAlpha)
    {
        _giftClaimedGroup.alpha = aAlpha;
    }

    /// <summary>
    /// Runs when the height tween completes. It hides the row first, then passes the gift id and
    /// this slot to the dialog.
    /// </summary>
    void ClaimAnimationCleanup()
    {
        this.gameObject.SetActive(false);
        _claimGiftsDialog.ClaimGift(_gift.id, this);
    }

    /// <summary>
    /// Undoes every change HideSlot and the claim flow make, because a slot may be reused after a
    /// claim. It depends on the fields captured on the first Init, so it cannot run before that.
    /// </summary>
    void ResetUI()
    {
        GiftAccepted = false;
        _forceGiftListRefresh = false;

        _giftSlotElement.minHeight = _slotDefaultHeight;

        FriendInfo.SetActive(true);
        GiftValue.gameObject.SetActive(true);
        ButtonWait.SetActive(true);
        ButtonClaim.SetActive(true);
       
        BackgroundImage.sprite = _defaultBackground;              
            
        GiftClaimedText.gameObject.SetActive(true);
        _giftClaimedGroup.alpha = 0;

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks the gift before its from field so the second check cannot throw. On any failure the
    /// slot is hidden and Init stops without touching the UI.
    /// </summary>
    bool DataValid(ClaimGiftsDialog aGiftsDialog, GiftInfo aGift)
    {
        // sanitizing input
        if (aGift == null)
        {
            Debug.LogErrorFormat("ClaimGiftsSlot::Init: received null gift object! Hiding slot");
            this.gameObject.SetActive(false);
            return false;
        }
        if (aGift.from == null)
        {
            Debug.LogErrorFormat("ClaimGiftsSlot::Init: gift object contained null FROM field! Hiding slot");
            this.gameObject.SetActive(false);
            return false;
        }

        if (aGiftsDialog == null)
        {
            Debug.LogErrorFormat("ClaimGiftsSlot::Init: received null gift dialog object! Hiding slot");
            this.gameObject.SetActive(false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Binds the slot to a dialog and a gift, then fills in the sender's name, avatar, wealth
    /// visuals and chip value.
    /// </summary>
    public void Init(ClaimGiftsDialog aGiftsDialog, GiftInfo aGift)
    {
        if (!DataValid(aGiftsDialog, aGift))
            return;

        // first time init for this object - this stuff doesn't change during runtime
        if (_claimGiftsDialog == null)
        {
            _claimGiftsDialog = aGiftsDialog;
            _defaultBackground = BackgroundImage.sprite;

            _giftSlotElement = GetComponent<LayoutElement>();
            _slotDefaultHeight = _giftSlotElement.minHeight;

            _giftClaimedGroup = GiftClaimedText.GetComponent<CanvasGroup>();
        }

        // reset UI in case we're reusing this slot and this is not the first user we're displaying together with this slot
        ResetUI();

        // set data
        _gift = aGift;
        _userResponse = aGift.from;

        PlayerName.text = (_userResponse.first_name.ToUpper() + " " + _userResponse.last_name.ToUpper());

        ulong id = 0;
        // A picture is loaded only when foreign_id parses as an unsigned number; otherwise the
        // avatar image is left untouched.
        if (ulong.TryParse(_userResponse.foreign_id, out id))
            ProfilePictureCache.Instance.LoadProfilePictureToImage(id, PlayerAvatar);

        WealthRibbon.InitWithWealth(_userResponse.score);
        WealthFrame.InitWithWealth(_userResponse.score);

        // The gift's bundle label is resolved to a bundle, then to its chip count, which is
        // formatted with a dollar sign.
        GiftValue.text = PokerMisc.FormatChipAmountWithDollarSign(PokerBundleManager.Instance.GetBundleChips(PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(aGift.bundle.label)));

    }
}
