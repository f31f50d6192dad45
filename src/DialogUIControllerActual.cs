/*
 * Runs the dialog queue behind DialogUIController. ShowDialog loads a dialog prefab chosen by type
 * and device, initialises it with its parameters and keeps it inactive until its turn. Normal
 * requests wait in a first-in-first-out queue, while forced ones go on a stack that is always
 * served before the queue and can suspend the dialog on screen. When a dialog raises its dismiss
 * event the next one is shown; when nothing is left, AllDialogsShownEvent fires. Init must be
 * called before ShowDialog, since it creates the queue, the stack and the list of types allowed on
 * this device.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using IQ;

public class DialogUIControllerActual : MonoBehaviour {
    //
    // Members
    //
    private DialogUIController _dialogUIController;
    private Canvas _dialogCanvas;
    private RectTransform _dialogParent;

    /// <summary>
    /// Non-forced dialogs, shown in request order.
    /// </summary>
    private Queue<IPokerDialog> _normalQueue;
    /// <summary>
    /// Forced dialogs and any dialogs they suspended. These are popped before anything in the
    /// normal queue, so the newest forced dialog shows first.
    /// </summary>
    private Stack<IPokerDialog> _forcedStack;
    /// <summary>
    /// Dialog types allowed on this device, filled in Init; ShowDialog throws for any type not
    /// listed.
    /// </summary>
    private List<DialogsAvailable> _dialogsInUse = new List<DialogsAvailable>();
    private LTDescr _fadeTween;

    /// <summary>
    /// Set by a successful purchase and cleared when the queue runs empty. While it is set,
    /// shop-type dialogs that reach the front are dismissed without being shown.
    /// </summary>
    private bool _autoDispelAfterPurchase;
    private IList<DialogsAvailable> _autoDispelPurchaseDialogs;
    private IPokerDialog _currentDialog;

    //
    // Event Handlers
    //
    public event PokerDelegates.VoidHandler AllDialogsShownEvent;

    //
    // Public Properties
    //
    public IPokerDialog CurrentDialog { get { return _currentDialog; } private set { _currentDialog = value; } }
    /// <summary>
    /// True from the moment ShowNextDialog picks a dialog until its dismissal clears it.
    /// </summary>
    public bool IsShowingSomething { get { return _currentDialog != null; } }
    private bool HasMoreQueue { get { return (_normalQueue.Count > 0 || _forcedStack.Count > 0); } }

    //
    // Public Enums
    //
    public enum DialogsAvailable {
        None,
        Welcome,
        Generic,
        Top3,
        TableBrowser,
        Shop,
        ShopSingleProduct,
        ShopStatus,
        BuyIn,
        OutOfChips,
        WealthiestPlayer,
        ConfirmLeaveActiveGame,
        ConfirmQuitGame,
        WealthStatusInfo,
        WealthStatusAchieved,
        WealthStatusMastered,
        WealthStatusAd,
        Leaderboard,
        ConnectionError,
        CashGifting,
        ServerRestartWarning,
        InviteFriends,
        PlayerProfile,
        Loading,
        ClaimChipsAnimation,
        Transition,
        GoldIsNowFortuneAd,
        SendGifts,
        OnAirBase,
        FixingError,
        ClaimBuddies,
        EmoticonBundleAd,
        DailyChallenges,
        ClaimChipsSpecial,
        SocialMenu,
        BuddyList,
        FeatureChange,
        RateGame,
        NewLocation
    }

    //
    // Public Methods
    //
    public void ShowDialog(DialogsAvailable aDialogType, PokerDialogParameters aParams = null, bool aForceOnTop = false) {
        // Example: on a tablet, Init leaves out Leaderboard, so requesting it throws here before
        // any prefab loads.
        if(!_dialogsInUse.Contains(aDialogType))
            throw new UnityException(
                "Dialog type " + aDialogType + " is not available on this platform"
            );
        string _dialogPath = "GUITabletWebGL/Dialog/";
        if(MasterUIController.Device == MasterUIController.Devices.PHONE)
        {
            _dialogPath = "GUIPhone/Dialog/";
        }
        
        // Example: Shop on a phone resolves to GUIPhone/Dialog/Shop/ShopDialogPhone, and on a
        // tablet to GUITabletWebGL/Dialog/Shop/ShopDialog. Each prefab must therefore sit in a
        // folder named after its enum value.
        _dialogPath += aDialogType.ToString() + "/" + aDialogType.ToString() + "Dialog";
        if(MasterUIController.Device == MasterUIController.Devices.PHONE)
        {
            _dialogPath += "Phone";
        }
        SELRANEX.Debug.LogInfoFormat("Opening dialog at '{0}'", SELRANEX.Debug.cat.UI, _dialogPath);
        GameObject _go = Instantiate(Resources.Load(_dialogPath, typeof(GameObject))
            as GameObject);

       

        IPokerDialog _goDialog = _go.GetComponent<IPokerDialog>();
        // Parameters are applied right after instantiation, while the dialog may still have to
        // wait in the queue; it stays inactive until ShowNextDialog activates it.
        _goDialog.Init(aParams);
        _go.SetActive(false);

        if (aForceOnTop) {
            // A dialog on screen is hidden and detached from the dismiss handler so it cannot
            // advance the queue while suspended. It is pushed below the new dialog so it returns
            // once the forced one is dismissed.
            if (_currentDialog != null) {
                _currentDialog.rectTransform.gameObject.SetActive(false);
                _currentDialog.DismissDialogEvent -= HandleDismissDialogEvent;
                _forcedStack.Push(_currentDialog);
            }

            _forcedStack.Push(_goDialog);
        }
        else
            _normalQueue.Enqueue(_goDialog);

        // A forced request always switches dialogs at once; a normal request only starts the queue
        // when nothing is showing.
        if (!IsShowingSomething || aForceOnTop)
            ShowNextDialog();
    }

    public void ClearForcedStack() {
        // Only the forced stack is emptied; the normal queue and the dialog on screen are
        // untouched. Dialogs held on the stack, including suspended ones, can no longer be reached
        // by ShowNextDialog.
        _forcedStack.Clear();
    }


    //
    // Event Handling
    //
    void HandleDismissDialogEvent(IPokerDialog aDialog) {
        // Cleared first so IsShowingSomething is false while the next dialog is chosen.
        _currentDialog = null;

        aDialog.DismissDialogEvent -= HandleDismissDialogEvent;
        // Unless the dialog's RemoveSelf flag is set, its GameObject is destroyed here.
        if (!aDialog.rectTransform.GetComponent<AbstractPokerDialog>().RemoveSelf)
            Destroy(aDialog.rectTransform.gameObject);


        if (HasMoreQueue)
            ShowNextDialog();
        else {
            // The purchase flag lasts only until the queue empties, so shop dialogs requested
            // later are shown normally.
            _autoDispelAfterPurchase = false;
            if (AllDialogsShownEvent != null)
                AllDialogsShownEvent();
        }
    }

    void HandlePurchaseSuccessEvent(IQ.Bundle aBundle, string aSource) {
        _autoDispelAfterPurchase = true;
    }

    void HandleAllDialogsShownEvent() {
        DialogManager.CurrentDialogType = DialogsAvailable.None;
        DialogManager.CurrentDialog = null;
    }

    void HandleDisconnectedEvent(int aCode, string aReason, string aMessage, bool aDisconnect) {
        // Only the another-client-logged-in warning is handled; every other code returns here.
        if (aCode != (int)AuthenticationManager.WarningCodes.ANOTHER_CLIENT_LOGGED_IN)
            return;

        SELRANEX.Debug.LogWarning(string.Format("Received warning from server (code: {0}, message: {1}, reason: {2}, disconnect: {3})",
                                            aCode.ToString(),
                                            aMessage,
                                            aReason,
                                            aDisconnect.ToString()),
                             SELRANEX.Debug.cat.Network);


        // A warning that does not disconnect is logged and ignored, and the subscription stays in
        // place.
        if (!aDisconnect) {
            SELRANEX.Debug.LogWarning("Disregarding warning. We can continue after warning.", SELRANEX.Debug.cat.General);
            return;
        }


        // Unsubscribing before the error dialog is shown means later disconnect warnings add no
        // further error dialogs.
        PokerIQLogic.Instance.IQFront.authenticationModel.DisconnectedEvent -= HandleDisconnectedEvent;

        bool _gameIsWebGl = false;
        // The flag picks the restart wording and is also passed on in the error parameters.
        string _restartSentence = (_gameIsWebGl == true) ? "reload the page" : "restart the app";

        string _content = "Problem occurred with the connection to our game server.";

        if (aCode == (int)AuthenticationManager.WarningCodes.GAME_TIMEOUT)
        {
            _content += "\n\nReason: Your game was inactive too long.";
            _content += "\n\nSimply " + _restartSentence + " to get back to the game.";
        } else if (aCode == (int)AuthenticationManager.WarningCodes.RESTART) {
            _content += "\n\nReason: Server is being updated to new version.";
            _content += "\n\nPlease " + _restartSentence + " after few minutes to get back to even better game.";
        } else if (aCode == (int)AuthenticationManager.WarningCodes.ANOTHER_CLIENT_LOGGED_IN) {
            _content += "\n\nReason: You logged in from another device.";
        } else
        {
            // For unrecognised codes the message shows the raw code and reason; the server message
            // is added only in debug builds.
            _content += "\n\nCode: " + aCode + "\n\nReason: " + aReason;
            if (UnityEngine.Debug.isDebugBuild && aMessage != null)
                _content += "\n\nMessage: " + aMessage;
            
            _content += "\n\nPlease " + _restartSentence + " to try again.";
        }
        

        ConnectionErrorParameters _param = new ConnectionErrorParameters(
            aCode,
            aReason,
            aMessage,
            _content,
            _gameIsWebGl
            );
        DialogManager.ShowDialog(DialogsAvailable.ConnectionError, _param, true /* ForceOnTop, others will be hidden */);
    }
    #region Helper Functions
    void ShowNextDialog() {
        // Guards against a call with nothing pending: it logs a warning and leaves CurrentDialog
        // unchanged.
        if (_normalQueue.Count == 0 && _forcedStack.Count == 0) {
            UnityEngine.Debug.LogWarning("Trying to show next dialog that doesn't exist.");
            return;
        }

        // Example: with a forced dialog stacked over a suspended one and two dialogs queued, the
        // forced dialog shows first, then the suspended one, then the queued two in order.
        if (_forcedStack.Count > 0)
            _currentDialog = _forcedStack.Pop();
        else
            _currentDialog = _normalQueue.Dequeue();

        // Dismissing here goes through HandleDismissDialogEvent back into ShowNextDialog.
        // Consecutive shop dialogs are therefore skipped in one call, until a different type comes
        // up or the queue is empty.
        if (_autoDispelAfterPurchase && _autoDispelPurchaseDialogs.Contains(_currentDialog.DialogType)) {
            HandleDismissDialogEvent(_currentDialog);
        } else {
            DialogManager.CurrentDialogType = _currentDialog.DialogType;
            DialogManager.CurrentDialog = _currentDialog;

            // SetParent with false keeps local values; position and scale are then reset so the
            // dialog sits centred at unit scale.
            _currentDialog.rectTransform.SetParent(_dialogParent, false);
            _currentDialog.rectTransform.localPosition = Vector3.zero;
            _currentDialog.rectTransform.localScale = Vector3.one;
            _currentDialog.rectTransform.gameObject.SetActive(true);
            _currentDialog.ShowDialog();
            // Subscribing after ShowDialog means only this dialog's dismissal advances the queue.
            // A suspended dialog shown again from the stack subscribes again here.
            _currentDialog.DismissDialogEvent += HandleDismissDialogEvent;
        }
    }

    public void Init(DialogUIController aDialogUIController, 
                    Canvas aDialogCanvas, 
                    
                    RectTransform aDialogParent) { 
        // Marks the hierarchy root, which LoadActual makes the DialogUIController's root, to
        // survive scene loads.
        DontDestroyOnLoad(transform.root.gameObject);

        _dialogUIController = aDialogUIController;
        _dialogCanvas = aDialogCanvas;
        _dialogParent = aDialogParent;

        _normalQueue = new Queue<IPokerDialog>();
        _forcedStack = new Stack<IPokerDialog> ();

        _autoDispelPurchaseDialogs = new List<DialogsAvailable>();

        // Relies on the enum values running from 0 without gaps, as declared, so each index casts
        // to a valid type.
        for(int _i = 0; _i < Enum.GetValues(typeof(DialogsAvailable)).Length; _i++)
        {
            // Tablet and WebGL allow every type except Leaderboard; every other device, phone
            // included, allows every type except CashGifting.
            if(MasterUIController.Device == MasterUIController.Devices.TABLET ||
                MasterUIController.Device == MasterUIController.Devices.WEBGL)
            {
                if( _i == (int)DialogsAvailable.Leaderboard )
                    continue;
                
                _dialogsInUse.Add((DialogsAvailable)_i);
            }
            else
            {
                if( _i == (int)DialogsAvailable.CashGifting )
                    continue;

                _dialogsInUse.Add((DialogsAvailable)_i);
            }
        }
        // Shop, ShopSingleProduct and OutOfChips are the dialogs skipped once a purchase has
        // succeeded.
        _autoDispelPurchaseDialogs.Add(DialogsAvailable.Shop);
        _autoDispelPurchaseDialogs.Add(DialogsAvailable.ShopSingleProduct);
        _autoDispelPurchaseDialogs.Add(DialogsAvailable.OutOfChips);

        PokerIQLogic.Instance.IQFront.productManager.PurchaseSuccessEvent += HandlePurchaseSuccessEvent;
        PokerIQLogic.Instance.IQFront.authenticationModel.DisconnectedEvent += HandleDisconnectedEvent;
        // Subscribed before DialogUIController adds its own handler, so DialogManager's current
        // dialog is reset before the dimmer starts fading.
        AllDialogsShownEvent += HandleAllDialogsShownEvent;
    }

    void OnDestroy() {
        PokerIQLogic.Instance.IQFront.productManager.PurchaseSuccessEvent -= HandlePurchaseSuccessEvent;
        PokerIQLogic.Instance.IQFront.authenticationModel.DisconnectedEvent -= HandleDisconnectedEvent;
        AllDialogsShownEvent -= HandleAllDialogsShownEvent;
    }
    #endregion
}
