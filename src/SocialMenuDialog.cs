/*
 * Runs the social menu: a row of navigation buttons switches between five sub-panels, each
 * initialised the first time it is opened and again after the menu is closed. The header text and
 * active button sprite follow the chosen sub-panel. Badges on the buddy request and claim gift
 * buttons show pending counts and are refreshed on Init and whenever the player or gift model
 * raises its change events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using IQ;
using IQ.JSON;

public class SocialMenuDialog : AbstractPokerDialog
{
    /// <summary>
    /// Values double as child indices in ButtonHolder and are compared against the int passed to
    /// ToggleSubMenu, so the enum order must match the button order.
    /// </summary>
    public enum SubMenu
    {
        BuddyList,
        ClaimBuddies,
        ClaimGifts,
        SendGifts,
        InviteFriends,
    }

    public Sprite NavigationButtonBackground;
    public Sprite NavigationButtonBackgroundActive;
    public GameObject BuddyRequestButtonBadge;
    public GameObject ClaimGiftsButtonBadge;
    public Transform DefaultBg;
    public Transform BuddyListDialog;
    public Transform ClaimBuddiesDialog;
    public Transform ClaimGiftsDialog;
    public Transform InviteFriendsDialog;
    public Transform SendGiftsDialog;
    public TextMeshProUGUI HeaderText;
    public Transform ButtonHolder;

    /// <summary>
    /// Lazy-init flags, one per sub-panel; each is set after its panel's first Init and cleared by
    /// CloseButtonClicked.
    /// </summary>
    private bool _buddyListInitialized;
    private bool _claimBuddiesInitialized;
    private bool _claimGiftsInitialized;
    private bool _inviteFriendsInitialized;
    private bool _sendGiftsInitialized;

    private Dictionary<SubMenu,string> _headerTexts = new Dictionary<SubMenu, string>()
    {
        { SubMenu.BuddyList, "Buddy List" },
        { SubMenu.ClaimBuddies, "Buddy Requests" },
        { SubMenu.ClaimGifts, "Claim Gifts" },
        { SubMenu.InviteFriends, "Invite Friends" },
        { SubMenu.SendGifts, "Send Gifts" },
    };

    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.SocialMenu; } }

    public void CloseButtonClicked()
    {
        HideDialog();
        // Clearing the flags makes every sub-panel run its Init again the next time the menu is
        // opened.
        _buddyListInitialized = false;
        _claimBuddiesInitialized = false;
        _claimGiftsInitialized = false;
        _inviteFriendsInitialized = false;
        _sendGiftsInitialized = false;
    }

    /// <summary>
    /// aSubMenu is the SubMenu value as an int, e.g. 2 shows ClaimGifts, sets the header to "Claim
    /// Gifts" and marks the third navigation button active. A value outside the enum throws at the
    /// header lookup.
    /// </summary>
    public void ToggleSubMenu(int aSubMenu)
    {
        DefaultBg.gameObject.SetActive(false);
        BuddyListDialog.gameObject.SetActive(aSubMenu == (int)SubMenu.BuddyList);
        ClaimBuddiesDialog.gameObject.SetActive(aSubMenu == (int)SubMenu.ClaimBuddies);
        ClaimGiftsDialog.gameObject.SetActive(aSubMenu == (int)SubMenu.ClaimGifts);
        InviteFriendsDialog.gameObject.SetActive(aSubMenu == (int)SubMenu.InviteFriends);
        SendGiftsDialog.gameObject.SetActive(aSubMenu == (int)SubMenu.SendGifts);

        HeaderText.text = _headerTexts[(SubMenu)aSubMenu];

        // All buttons are reset to the plain sprite first, so only the chosen one shows the active
        // sprite.
        for (int i = 0; i < ButtonHolder.childCount; i++)
        {
            ButtonHolder.GetChild(i).GetComponent<Image>().sprite = NavigationButtonBackground;
        }

        ButtonHolder.GetChild(aSubMenu).GetComponent<Image>().sprite = NavigationButtonBackgroundActive;

        // Each panel's Init runs only while it is the visible one and has not been initialised
        // since the last close.
        if (BuddyListDialog.gameObject.activeSelf && !_buddyListInitialized)
        {
            BuddyListDialog.GetComponent<BuddyListDialog>().Init();
            _buddyListInitialized = true;
        }

        if (ClaimBuddiesDialog.gameObject.activeSelf && !_claimBuddiesInitialized)
        {
            ClaimBuddiesDialog.GetComponent<ClaimBuddiesDialog>().Init();
            _claimBuddiesInitialized = true;
        }

        if (ClaimGiftsDialog.gameObject.activeSelf && !_claimGiftsInitialized)
        {
            ClaimGiftsDialog.GetComponent<ClaimGiftsDialog>().Init(null);
            _claimGiftsInitialized = true;
        }

        if (InviteFriendsDialog.gameObject.activeSelf && !_inviteFriendsInitialized)
        {
            // The invite panel gets parameters built with null and true; the other panels take no
            // parameters or null.
            InviteFriendsDialog.GetComponent<InviteFriendsDialog>().Init(new InviteFriendsDialogParameters(null, true));
            _inviteFriendsInitialized = true;
        }

        if (SendGiftsDialog.gameObject.activeSelf && !_sendGiftsInitialized)
        {
            SendGiftsDialog.GetComponent<SendGiftsDialog>().Init();
            _sendGiftsInitialized = true;
        }
    }

    public override void Init(PokerDialogParameters aParams = null)
    {
        // aParams may be null; then only the default background shows and no sub-panel is opened.
        var p = (SocialMenuParameters)aParams;
        DefaultBg.gameObject.SetActive(true);

        ConfigureBuddyRequestButtonBadge();
        ConfigureGiftsButtonBadge();

        if (p != null)
            ToggleSubMenu((int)p.SubMenu);

        // Subscribed on every Init and removed in OnDestroy.
        PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent += HandleGiftModelChangedEvent;
        PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent += HandleBuddyRequestsUpdatedEvent;
    }

    public void OnDestroy()
    {
        PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;
        PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent -= HandleBuddyRequestsUpdatedEvent;
    }

    private void HandleBuddyRequestsUpdatedEvent()
    {
        ConfigureBuddyRequestButtonBadge();
    }

    private void HandleGiftModelChangedEvent(GiftModel.KeyType aKeyType)
    {
        // Only gift list changes affect the badge count, so other keys are ignored.
        if (aKeyType != GiftModel.KeyType.GiftList)
            return;

        ConfigureGiftsButtonBadge();
    }

    private void ConfigureBuddyRequestButtonBadge()
    {
        // Badge is shown only when there is at least one request and shows the count, e.g. 3
        // requests shows "3".
        BuddyRequestButtonBadge.gameObject.SetActive(PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count > 0);
        BuddyRequestButtonBadge.GetComponentInChildren<Text>().text = PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count.ToString();
    }

    private void ConfigureGiftsButtonBadge()
    {
        ClaimGiftsButtonBadge.gameObject.SetActive(PokerIQLogic.Instance.IQFront.giftModel.gifts.Count > 0);
        ClaimGiftsButtonBadge.GetComponentInChildren<Text>().text = PokerIQLogic.Instance.IQFront.giftModel.gifts.Count.ToString();
    }
}
