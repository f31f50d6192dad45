/*
 * Hosts the dialog layer. It listens for show-dialog, wealth-status and server-restart events. On
 * the first dialog request it builds a device-specific DialogUIControllerActual, and it forwards
 * every request to it. It owns the dialog canvas and the dimmer behind dialogs: the dimmer fades
 * in when the first dialog appears, then fades out and the canvas is deactivated once the Actual
 * reports an empty queue. Init must run before any dialog is requested, since it sets the
 * singleton, the canvas cameras and the event subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogUIController : MonoBehaviour, IPokerUI
{
    //
    // Static Members
    //
    static DialogUIController _instance;


    //
    // Members
    //
    [Header("Init")]
    public ShopStatusChecker    ShopStatusChecker;
    public ThrobberUIController ThrobberUI;

    [Header("UI Elements")]
    public Canvas   DialogCanvas;
    public Canvas   ThrobberCanvas;
    public RectTransform    Dimmer;
    public RectTransform    DialogParent;
    public GameObject       TestCamera;

    /// <summary>
    /// Created on the first HandleShowDialogEvent by LoadActual and null before that, so
    /// DimmerClicked and ClearForcedStack rely on a dialog having been requested first.
    /// </summary>
    [HideInInspector]
    public DialogUIControllerActual Actual;
    LTDescr _fadeTween;

    //
    // Properties
    //
    public static DialogUIController Instance { get { return _instance; } }



    //
    // Public Methods
    //
    public void ShowUI() {
        // Cancelling any running dimmer tween first stops a pending HideUI fade from later running
        // HideUICleanup and deactivating the canvas that was just reopened.
        LeanTween.cancel(Dimmer.gameObject);
        DialogCanvas.gameObject.SetActive(true);
        // Fades the dimmer to half opacity over half a second.
        LeanTween.alpha(Dimmer, 0.5f, 0.5f);
    }

    public void HideUI() {
        // The canvas stays active during the half-second fade; HideUICleanup deactivates it only
        // when the tween completes.
        LeanTween.alpha(Dimmer, 0, 0.5f).setOnComplete(HideUICleanup);
    }

    public void DimmerClicked() {
        // Tapping the dimmer closes the current dialog, except when none is showing or it is a
        // Loading, Transition or FixingError dialog, which stay open.
        if (Actual.CurrentDialog == null ||
            Actual.CurrentDialog.DialogType == DialogUIControllerActual.DialogsAvailable.Loading ||
            Actual.CurrentDialog.DialogType == DialogUIControllerActual.DialogsAvailable.Transition ||
            Actual.CurrentDialog.DialogType == DialogUIControllerActual.DialogsAvailable.FixingError)
            return;

        Actual.CurrentDialog.HideDialog();
    }

    public void ClearForcedStack() {
        Actual.ClearForcedStack();
    }

    //
    // Event Handling
    //
    void HandleShowDialogEvent(DialogUIControllerActual.DialogsAvailable aType, PokerDialogParameters aParams = null, bool aForceOnTop = false) {
        // The Actual is built lazily on the first request, so the platform prefab is loaded only
        // when a dialog is needed.
        if (Actual == null)
            LoadActual();

        // Only the first dialog of a run fades the dimmer in; later requests join the Actual's
        // queue while something is already showing.
        if (!Actual.IsShowingSomething)
            ShowUI();

        Actual.ShowDialog(aType, aParams, aForceOnTop);
    }

    void HandleWealthStatusUpdatedEvent(int aWealthStatusIndex, int aStarsIndex, long aChipReward, bool aStatusChanged) {
        //aStarsIndex == 5 means WealthStatusMastered, else were showing the WealthAchieved Dialog
        if(aStarsIndex == 5)
        {
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.WealthStatusMastered, new WealthStatusMasteredParameters(aWealthStatusIndex, null));
        }
        else 
        {
            // For star levels other than 5, the achieved dialog appears only when the wealth
            // status itself changed.
            if(aStatusChanged)
                DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.WealthStatusAchieved, new WealthStatusAchievedParameters(aWealthStatusIndex, null));
        }
    }

    void HandleServerRestartEvent() {
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ServerRestartWarning, null, true /* Force On Top, consider all other dialogs to be hidden */);
    }

    //
    // Helper Functions
    //
    void HandleAllDialogsShownEvent() {
        // Raised by the Actual when its queue and forced stack are both empty after a dismissal.
        HideUI();
    }

    void LoadActual() {
        string _dialoguiControllerPath = "GUITabletWebGL/Dialog/DialogUIControllerActual";
        // Only PHONE selects the phone variant; tablet and any other device keep the tablet/WebGL
        // prefab.
        if(MasterUIController.Device == MasterUIController.Devices.PHONE)
        {
            _dialoguiControllerPath = "GUIPhone/Dialog/DialogUIControllerActualPhone";
        }
        else if(MasterUIController.Device == MasterUIController.Devices.TABLET)
        {
            _dialoguiControllerPath = "GUITabletWebGL/Dialog/DialogUIControllerActual";
        }


        GameObject _go = Instantiate(Resources.Load(_dialoguiControllerPath, typeof(GameObject))
            as GameObject);


        // Parenting under this controller makes its root the Actual's root, which the Actual's
        // Init passes to DontDestroyOnLoad.
        _go.transform.SetParent(this.transform);
        Actual = _go.GetComponent<DialogUIControllerActual>();

        // Init must run before the subscription because it creates the queues. Subscribing
        // afterwards also puts this handler after the Actual's own AllDialogsShown handler.
        Actual.Init(this, DialogCanvas, DialogParent);
        Actual.AllDialogsShownEvent += HandleAllDialogsShownEvent;
    }

    void HideUICleanup() {
        DialogCanvas.gameObject.SetActive(false);
    }



    //
    // Required Interface Functions
    //
    public void Init()
    {
        SELRANEX.Debug.Log("DialogUIController::Init", SELRANEX.Debug.cat.UI);

        _instance = this;
        DontDestroyOnLoad(this);
        Destroy(TestCamera);
        Canvas canvas = DialogCanvas;
        // FindWithTag returns null when no object is tagged UICamera, so GetComponent would throw
        // here. Both canvases render through that camera once the test camera is gone.
        Camera newCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        ThrobberCanvas.worldCamera = newCamera;
        canvas.worldCamera = newCamera;


        ShopStatusChecker.Init();

        if (ThrobberUI != null)
        {
            ThrobberUI.Init();
        }

        // These three subscriptions are undone in OnDestroy with the same handlers.
        PokerIQLogic.Instance.CommonController.WealthStatusUpdatedEvent += HandleWealthStatusUpdatedEvent;
        PokerIQLogic.Instance.GameController.ServerRestartWarningEvent += HandleServerRestartEvent;
        DialogManager.ShowDialogEvent += HandleShowDialogEvent;

        //No Dialog on start
        HideUI();
    }

    void OnDestroy()
    {
        PokerIQLogic.Instance.CommonController.WealthStatusUpdatedEvent -= HandleWealthStatusUpdatedEvent;
        PokerIQLogic.Instance.GameController.ServerRestartWarningEvent -= HandleServerRestartEvent;
        DialogManager.ShowDialogEvent -= HandleShowDialogEvent;
    }
}
