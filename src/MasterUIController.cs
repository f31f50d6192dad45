using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;

public class MasterUIController : MonoBehaviour {
    private LobbyUIController _lobbyUI;
    private DialogUIController _dialogUI;
    private Launcher _launcherUI;
    private SharedUIController _sharedUI;
    private bool _firstLoad = true;
    private bool _firstTimeUser;
    private int FBLoginRetries;

    public static float ScreenDPI;
    public static float ScreenInches;
    private int FBLoginRetryLimit = 3;
    private float _fakeProgressTime = 3;
    private int _fakeProgressSegments = 10;

    private List<float> _fakeProgressTimeSteps = new List<float>();

    public enum Devices
    {
        PHONE,
        TABLET,
        WEBGL
    };

    public enum ScreenAspects
    {
        A4_3,
        A16_9
    }

    public static ScreenAspects ScreenAspect = ScreenAspects.A16_9;
    public static Devices Device = Devices.TABLET;

    private void Awake() {
        SELRANEX.Debug.Log("MasterUIController::Awake: MasterUI loaded.", SELRANEX.Debug.cat.ui);
    }

    private void Start() {
        //Screen real size calculation.
        ScreenDPI = Screen.dpi;
        if (ScreenDPI < 25f || ScreenDPI > 1000f)
            ScreenDPI = 150f;//Standard DPI for mobile devices.
        ScreenInches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / ScreenDPI; //using Pythagorean theorem to get the diagonal size (inches);
        if (Screen.width / (float)Screen.height < 1.6f) {//This is a bit less than 16_9 ratio (1.7777), but never mind. We can use this formula for all aspects;
            ScreenAspect = ScreenAspects.A4_3;
        }
        Debug.LogFormat("MasterUIController::Start: Estimating device screen DPI at {0} and diagonal size at {1} inches", ScreenDPI, ScreenInches);
        if (ScreenInches <= 6f)//Phones with Screen size greater than 6 inches could be considered as Tablets.
        {
            Device = Devices.PHONE;
#if UNITY_WEBGL
                Device = Devices.WEBGL;
#endif
        }
        else
            Device = Devices.TABLET;
#if UNITY_WEBGL
        Device = Devices.WEBGL;
#endif

        ClearNotifications();

        PokerIQLogic.Instance.IQFront.authenticationManager.InvalidAccessTokenEvent += HandleInvalidAccessTokenEvent;
        PokerIQLogic.Instance.IQFront.authenticationManager.ReconnectFailedEvent += HandleReconnectFailedEvent;
        PokerIQLogic.Instance.IQFront.longLivedAccessTokenController.LongLivedAccessTokenSuccessEvent += HandleLongLivedAccessTokenSuccessEvent;
        PokerIQLogic.Instance.LoginReady += HandleFBLoginReady;

        PokerIQLogic.Instance.Connect();
    }

    void HandleLongLivedAccessTokenSuccessEvent(IQ.JSON.IQLongLivedAccessTokenResponse aResponse) {
        SELRANEX.Debug.Log("MasterUIController::HandleLongLivedAccessTokenSuccessEvent: Updating new long-lived access token to backend", SELRANEX.Debug.cat.system);
        PokerIQLogic.Instance.IQFront.aservUserController.NewAccessToken(PokerIQLogic.Instance.IQFront.facebookManager.AccessToken);
    }

    void HandleReconnectFailedEvent() {
        HandleInvalidAccessTokenEvent();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.None) {
                if (StateEngine.CurrentState == StateEngine.LOBBY) { //If we are in lobby and we press escape there is no other screen to take us back. Show confirm quit window.
                    DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmQuitGame, new PokerDialogParameters(), true);
                }
                else if (StateEngine.CurrentState == StateEngine.GAME) {
                    if (PokerIQLogic.Instance.GameModel.IsSpectating) {
                        PokerIQLogic.Instance.GameController.LeaveGame();
                    }
                    else if (!PokerIQLogic.Instance.GameModel.IsActivePlayerInThisRound) {
                        PokerIQLogic.Instance.GameController.LeaveGame();
                    }
                    else {
                        ConfirmLeaveActiveGameParameters args = new ConfirmLeaveActiveGameParameters(
                            ConfirmLeaveActiveGameParameters.PlayerAction.ExitingRoomToLobby);
                        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmLeaveActiveGame, args, true);
                    }
                }
            }
            else if (DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.ConnectionError) { // connection error. show confim quit
                DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmQuitGame, new PokerDialogParameters(), true);
            }
        }
    }

    private void HandleInvalidAccessTokenEvent() {
        FBLoginRetries++;

        if (!PokerIQLogic.Instance.IQFront.facebookManager.IsLoggedIn) {
            SELRANEX.Debug.Log("MasterUIController::HandleInvalidAccessTokenEvent: We have to login to Facebook. Doing Facebook login.", SELRANEX.Debug.cat.system);
            PokerIQLogic.Instance.IQFront.facebookManager.LogInWithReadPermissions(HandleLogInWithReadPermissions);
        }
        else if (FBLoginRetries < FBLoginRetryLimit) {
            PokerIQLogic.Instance.IQFront.facebookManager.SetAccessToken(string.Empty, false);

            SELRANEX.Debug.LogFormat("MasterUIController::HandleInvalidAccessTokenEvent: Calling FB.API('/me') after {0}/{1} retries (refreshing access token)", SELRANEX.Debug.cat.system, FBLoginRetries, FBLoginRetryLimit);
            PokerIQLogic.Instance.IQFront.facebookManager.API("/me", HttpMethod.GET, null, a => {
                HandleFBLoginReady();
            });
        }
        else if (FBLoginRetries == FBLoginRetryLimit) {
            SELRANEX.Debug.Log("MasterUIController::HandleInvalidAccessTokenEvent: Login after retry limit", SELRANEX.Debug.cat.system);
            PokerIQLogic.Instance.IQFront.facebookManager.LogInWithReadPermissions(HandleLogInWithReadPermissions);
        }
        else {
            SELRANEX.Debug.LogError("MasterUIController::HandleInvalidAccessTokenEvent: Could not login to Facebook. Nothing we can do.", SELRANEX.Debug.cat.system);
        }

    }

    private void HandleFBLoginReady() {
        StartCoroutine(Launch());
    }

    private void HandleLogInWithReadPermissions(ILoginResult aResult) {
        HandleFBLoginReady();
    }

    IEnumerator Launch() {

        if (_launcherUI == null) {
            SELRANEX.Debug.Log("MasterUIController::Launch: Loading UI scenes", SELRANEX.Debug.cat.system);
            yield return StartCoroutine(WaitForScenesToLoad());

            _lobbyUI = FindObjectOfType<LobbyUIController>();

            _sharedUI = FindObjectOfType<SharedUIController>();

            _dialogUI = FindObjectOfType<DialogUIController>();

            _lobbyUI.Init();
            _sharedUI.Init();
            _dialogUI.Init();

            StateEngine.StateChanged += HandleStateChanged;
            PokerIQLogic.Instance.IQFront.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
            PokerIQLogic.Instance.IQFront.countriesModel.ChangedEvent += HandleCountriesChangedEvent;
            PokerIQLogic.Instance.IQFront.achievementsModel.ChangedEvent += HandleAchievementsChangedEvent;
            PokerIQLogic.Instance.IQFront.productsModel.ChangedEvent += HandleProductsChangedEvent;
            PokerIQLogic.Instance.IQFront.bundleModel.ChangedEvent += HandleBundleChangedEvent;
            PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandlePlayersChangedEvent;
            PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent += HandleScoresChangedEvent;
        }

        if (PokerIQLogic.Instance.IQFront.server.IsOnline) {
            SELRANEX.Debug.Log("MasterUIController::Launch: Sending new access token to backend", SELRANEX.Debug.cat.system);
            PokerIQLogic.Instance.IQFront.aservUserController.NewAccessToken(PokerIQLogic.Instance.IQFront.facebookManager.AccessToken);
        }
        else {
            SELRANEX.Debug.Log("MasterUIController::Launch: Connecting to backend ()", SELRANEX.Debug.cat.system);
            _launcherUI.UpdateProgress("Connecting to backend");
            PokerIQLogic.Instance.IQFront.authenticationManager.Authenticate();
        }
    }

    private void HandleScoresChangedEvent(IQ.ScoreModel.ScoreType aType, bool aRelatedToRank) {
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent -= HandleScoresChangedEvent;
        _launcherUI.UpdateProgress(string.Format("Processing score data (type: {0})", aType.ToString()));
    }

    private void HandlePlayersChangedEvent(IQ.PlayersModel.KeyType changedKey) {
        PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandlePlayersChangedEvent;
        _launcherUI.UpdateProgress(string.Format("Processing player data (type: {0})", changedKey.ToString()));
    }

    private void HandleBundleChangedEvent() {
        PokerIQLogic.Instance.IQFront.bundleModel.ChangedEvent -= HandleBundleChangedEvent;
        _launcherUI.UpdateProgress("Processing bundles");
    }

    private void HandleProductsChangedEvent() {
        PokerIQLogic.Instance.IQFront.productsModel.ChangedEvent -= HandleProductsChangedEvent;
        _launcherUI.UpdateProgress("Processing products");
    }

    private void HandleAchievementsChangedEvent() {
        PokerIQLogic.Instance.IQFront.achievementsModel.ChangedEvent -= HandleAchievementsChangedEvent;
        _launcherUI.UpdateProgress("Processing achievements");
    }

    private void HandleCountriesChangedEvent() {
        PokerIQLogic.Instance.IQFront.countriesModel.ChangedEvent -= HandleCountriesChangedEvent;
        _launcherUI.UpdateProgress("Processing countries");
    }

    IEnumerator WaitForScenesToLoad() {
        SELRANEX.Debug.Log("MasterUIController::WaitForScenesToLoad: Loading Launcher scene...", SELRANEX.Debug.cat.ui);
        yield return SceneManager.LoadSceneAsync(SceneDefinitions.LAUNCHER, LoadSceneMode.Additive);
        _launcherUI = FindObjectOfType<Launcher>();

        SELRANEX.Debug.Log("MasterUIController::WaitForScenesToLoad: Waiting 1 second for Launcher to fade in...", SELRANEX.Debug.cat.ui);
        yield return new WaitForSeconds(1f);
        SELRANEX.Debug.Log("MasterUIController::WaitForScenesToLoad: Launcher scene visible. Loading main scenes now...", SELRANEX.Debug.cat.ui);


        yield return LoadScenes(new string[] {
            SceneDefinitions.SOUNDS,
            SceneDefinitions.LOBBY,
            SceneDefinitions.SHARED,
            SceneDefinitions.DIALOG
        });
    }

    private IEnumerator LoadScenes(string[] aScenes) {
        _launcherUI.InitProgress(aScenes.Length + _fakeProgressSegments);
        SELRANEX.Debug.LogFormat("MasterUIController::LoadScenes: Loading scenes {0} -- GROUP START --", SELRANEX.Debug.cat.ui, string.Join(", ", aScenes));
        var startTime = Time.realtimeSinceStartup;
        foreach (var sceneName in aScenes) {
            SELRANEX.Debug.LogFormat("MasterUIController::LoadScenes: Loading scene {0}", SELRANEX.Debug.cat.ui, sceneName);
            _launcherUI.UpdateProgress("Loading " + sceneName);
            var sceneLoadStartTime = Time.realtimeSinceStartup;
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            SELRANEX.Debug.LogFormat("MasterUIController::LoadScenes: Loaded scene {0}. Time used {1}s", SELRANEX.Debug.cat.ui, sceneName, Time.realtimeSinceStartup - sceneLoadStartTime);
        }
        SELRANEX.Debug.LogFormat("MasterUIController::LoadScenes: Loaded scenes {0} -- GROUP END --. Time used {1}s", SELRANEX.Debug.cat.ui, string.Join(", ", aScenes), Time.realtimeSinceStartup - startTime);
    }

    private void HandleAuthenticatedEvent(bool authenticated) {
        PokerIQLogic.Instance.IQFront.authenticationModel.AuthenticatedEvent -= HandleAuthenticatedEvent;

        SELRANEX.Debug.Log("Disabling message handlers", SELRANEX.Debug.cat.websocket);
        PokerIQLogic.Instance.IQFront.server.EnableMessageHandlers = false;

        StartCoroutine(EnableMessageHandlers());

        StartCoroutine(WaitForDataToLoad());

        _firstTimeUser = PokerIQLogic.Instance.IQFront.authenticationModel.Created;

        if (!PokerIQLogic.Instance.IQFront.facebookManager.IsAccessTokenLongLived) {
            PokerIQLogic.Instance.IQFront.longLivedAccessTokenController.RequestLongLivedAccessToken(
                PokerIQLogic.Instance.IQFront.facebookManager.AccessToken);
        }
    }

    IEnumerator EnableMessageHandlers() {
        //We need to avoid Race Condition: data to be received before everything has been initialized.
        yield return new WaitForSeconds(3f);
        SELRANEX.Debug.Log("Enabling message handlers", SELRANEX.Debug.cat.websocket);
        PokerIQLogic.Instance.IQFront.server.EnableMessageHandlers = true;
    }

    IEnumerator WaitForDataToLoad() {
        //We need to create a way of differentiating the times used by java backend to finish its data processing and the total time used here
        //We don't have access to backend DEBUG info
        //So, dividing the total time in groups and showing progress
        var _fakeProgressTimeLeft = _fakeProgressTime;
        for (var i = 0; i < _fakeProgressSegments - 1; i++) {
            //yes, we cannot divide the total time by the number of groups equally (otherwise, this is the time used by this software to process java data, not the data itself)
            var _timeStep = _fakeProgressTimeLeft / (_fakeProgressSegments - i) + Random.Range(-0.5f, 0.5f);
            _fakeProgressTimeSteps.Add(_timeStep);
            _fakeProgressTimeLeft -= _timeStep;
        }
        _fakeProgressTimeSteps.Add(Mathf.Max(_fakeProgressTimeLeft, 0.5f));
        for (var i = 0; i < _fakeProgressTimeSteps.Count; i++) {
            _launcherUI.UpdateProgress(string.Format("Processing backend data for {0:##.000} seconds", _fakeProgressTimeSteps[i]));
            yield return new WaitForSeconds(_fakeProgressTimeSteps[i]);
        }
    }

    private void HandleStateChanged(string aOldState, string aNewState) {
        if (aNewState == StateEngine.GAME) {
            _lobbyUI.HideUI();
            FindObjectOfType<GameUIController>().ShowUI();
        }
        else if (aNewState == StateEngine.LOBBY) {
            // Back in the lobby the login has recovered, so the next invalid token starts its retries anew.
            FBLoginRetries = 0;
            if (!_firstTimeUser && _firstLoad) {
                ShowLobbyAfterInit();
            }
            else {
                _lobbyUI.ShowUI();
            }
        }
    }

    private void ShowLobbyAfterInit() {
        _firstLoad = false;
        _launcherUI.HideUI();
        _lobbyUI.ShowUI();
        SELRANEXAnalytics.UpdateCanvasLoadFunnelStatus("Game ready");
    }

    void OnDestroy() {
        PokerIQLogic.Instance.IQFront.countriesModel.ChangedEvent -= HandleCountriesChangedEvent;
        PokerIQLogic.Instance.IQFront.achievementsModel.ChangedEvent -= HandleAchievementsChangedEvent;
        PokerIQLogic.Instance.IQFront.productsModel.ChangedEvent -= HandleProductsChangedEvent;
        PokerIQLogic.Instance.IQFront.bundleModel.ChangedEvent -= HandleBundleChangedEvent;
        PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandlePlayersChangedEvent;
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent -= HandleScoresChangedEvent;
    }

    //#NOTIFICATIONS
    void OnApplicationFocus(bool aFocus) {

        if (aFocus) {
            ClearNotifications();
        }
        else {// app lost focus... queuing 24H absence notification and free chip notification.

            //24H absence notification queued...
            LocalNotification.SendNotification(1, 86400L, LocalNotification.ABSENCE_24H_TITLE,
                LocalNotification.ABSENCE_24H_MESSAGE, new Color32(0, 0, 0, 255), true, false, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);
            if (PokerIQLogic.Instance.FortuneModel == null || PokerIQLogic.Instance.FortuneModel.FreeProducts == null) //NPE protection.
                return;
            //FreeChips notification (check appearing time left to queue a notification properly)
            FreeProduct _freeChips = null;
            for (var i = 0; i < PokerIQLogic.Instance.FortuneModel.FreeProducts.Count; i++) {
                if (PokerIQLogic.Instance.FortuneModel.FreeProducts[i].Type == FreeProduct.FreeProductTypes.FreeChips)
                    _freeChips = PokerIQLogic.Instance.FortuneModel.FreeProducts[i];
            }

            if (_freeChips != null) {
                var _tsLeft = Mathf.CeilToInt((_freeChips.NextSpawnTimeStamp - System.DateTime.Now.Ticks) / 1e7f) + 1; // seconds until the product appears, plus one.
                if (_tsLeft <= 0)
                    return;
                LocalNotification.SendNotification(0, _tsLeft, LocalNotification.FREE_CHIPS_TITLE, LocalNotification.FREE_CHIPS_MESSAGE,
                new Color32(0, 0, 0, 255), true, false, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);
            }
        }
    }

    //Removing pending notifications...
    private void ClearNotifications() {
        LocalNotification.CancelNotification(0);
        LocalNotification.CancelNotification(1);
    }
}
