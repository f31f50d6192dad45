/*
 * Lists pending buddy requests with one ClaimBuddiesSlot row per player in the players model, and
 * lets the user answer each row or all of them at once. Init clears the container, builds fresh
 * rows and subscribes to request updates, which recount the requests and toggle the buttons and
 * the empty-list label; OnDestroy removes that subscription. Accept all and decline all each send
 * one analytics event, then trigger every open row through its simulate methods, which skip the
 * per-row analytics. A flag allows only one of the two bulk actions per Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IQ;

public class ClaimBuddiesDialog : AbstractPokerDialog
{
    [Header("UI Analytics Settings")]
    public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

    [Header("References")]
    public GameObject BuddySlot;
	public GameObject BuddyAcceptedSlot;

    [Header("UI Elements")]
    public GameObject ButtonAcceptAll;
    public GameObject ButtonDeclineAll;
    public Transform BuddyContainer;
    public Text InformationLabel;

    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.ClaimBuddies; } }

    private ShopDialog _parentShop;
    private CanvasGroup _informationGroup;
    /// <summary>
    /// Count taken from the players model; zero shows the information label and hides both bulk
    /// buttons.
    /// </summary>
    private int _buddiesToClaim;
    private int _buddyMessageCounter;
    /// <summary>
    /// Set by the first bulk click and cleared only in Init, so any later bulk click is ignored.
    /// </summary>
    private bool _acceptOrDeclineAllButtonClicked = false;
    private List<int> _pendingGiftClaims = new List<int>();

    //-----------------------------------------
    // Close button clicked
    //-----------------------------------------
    public void CloseButtonClicked() {
        HideDialog ();
    }

    //-----------------------------------------
    // Accept all button clicked
    //-----------------------------------------
    public void AcceptAllButtonClicked() {
        if (_acceptOrDeclineAllButtonClicked)
            return;

        _acceptOrDeclineAllButtonClicked = true;

        //-- Send UI Analytics
        SELRANEXAnalytics.SendEventAll(
            "UIEvent",
            new Dictionary<string, object>() {
                { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.AcceptAllBuddyRequestsClicked.ToString() } },
            false);

        // Walks the rows in container order; children with a ClaimBuddiesAcceptedSlot get their OK
        // pressed instead, and other children are left alone.
        for (int i = 0; i < BuddyContainer.childCount; i++) {
            Transform slot = BuddyContainer.GetChild(i);
            // A row answered on its own hides its info at once, and itself once it has collapsed.
            if (!slot.gameObject.activeSelf || (slot.GetComponent<ClaimBuddiesSlot>() != null && !slot.GetComponent<ClaimBuddiesSlot>().BuddyInfo.activeSelf))
                continue;

            if (slot.GetComponent<ClaimBuddiesSlot>() != null)
            {
                slot.GetComponent<ClaimBuddiesSlot>().SimulateAcceptButtonClicked();
            }
            else if (slot.GetComponent<ClaimBuddiesAcceptedSlot>() != null)
            {
                slot.GetComponent<ClaimBuddiesAcceptedSlot>().SimulateOkButtonClicked();
            }
        }
    }

    //-----------------------------------------
    // Decline all button clicked
    //-----------------------------------------
    public void DeclineAllButtonClicked()
    {
        if (_acceptOrDeclineAllButtonClicked)
            return;

        _acceptOrDeclineAllButtonClicked = true;

        //-- Send UI Analytics
        SELRANEXAnalytics.SendEventAll(
            "UIEvent",
            new Dictionary<string, object>() {
                { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.DeclineAllBuddyRequestsClicked.ToString() } },
            false);

        // Same walk as accept all; accepted-slot rows are still confirmed with OK, not declined.
        for (int i = 0; i < BuddyContainer.childCount; i++) {
            Transform slot = BuddyContainer.GetChild(i);
            // A row answered on its own hides its info at once, and itself once it has collapsed.
            if (!slot.gameObject.activeSelf || (slot.GetComponent<ClaimBuddiesSlot>() != null && !slot.GetComponent<ClaimBuddiesSlot>().BuddyInfo.activeSelf))
                continue;

            if (slot.GetComponent<ClaimBuddiesSlot>() != null) {
                slot.GetComponent<ClaimBuddiesSlot> ().SimulateDeclineButtonClicked ();
            }	
            else if (slot.GetComponent<ClaimBuddiesAcceptedSlot>() != null)
            {
                slot.GetComponent<ClaimBuddiesAcceptedSlot>().SimulateOkButtonClicked();
            }
        }
    }

    //-----------------------------------------
    // Init
    // aParams are ignored.
    //-----------------------------------------
    public override void Init(PokerDialogParameters aParams = null)
    {
        // Reset so the bulk buttons work again each time the dialog is set up.
        _acceptOrDeclineAllButtonClicked = false;
        _buddiesToClaim = PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count;

        ConfigureButtons ();

        // Handle buddy request updates while in ClaimBuddiesDialog
        PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent += HandleBuddyRequestsUpdatedEvent;

        // Destroy takes effect at the end of the frame, so old rows stay in the container and in
        // childCount until then, with the new rows added after them.
        for (var i = 0; i < BuddyContainer.childCount; i++) {
            Destroy (BuddyContainer.GetChild(i).gameObject);
        }

        foreach (IQ.Player user in PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests) {
            // SetParent with false keeps the prefab's local layout values rather than its world
            // position.
            GameObject slot = Instantiate (BuddySlot);
            slot.GetComponent<ClaimBuddiesSlot>().Init (user);
            slot.transform.SetParent (BuddyContainer, false);
        }
    }

    /// <summary>
    /// Pairs with the subscription in Init; without it, the players model would keep a reference to
    /// this dialog and keep invoking its handler.
    /// </summary>
    public void OnDestroy()
    {
        // Stop listening for buddy request updates
        PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent -= HandleBuddyRequestsUpdatedEvent;
    }

    // -----------------------------------
    // Configure Buttons
    // -----------------------------------
    void ConfigureButtons()
    {
        // The label shows only when nothing is left to claim, and the bulk buttons only when
        // something is.
        InformationLabel.gameObject.SetActive(_buddiesToClaim == 0);
        ButtonDeclineAll.SetActive(_buddiesToClaim > 0);
        ButtonAcceptAll.SetActive(_buddiesToClaim > 0);
    }

    //---------------------------------
    // HandleBuddyRequestsUpdated Event
    //---------------------------------
    private void HandleBuddyRequestsUpdatedEvent()
    {
        // Update number of buddies to claim then reconfigure dialog.
        _buddiesToClaim = PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count;
        // Only the count and the buttons change here; rows are not added or removed, so the rows
        // built in Init stay as they are.
        ConfigureButtons();
    }
}
