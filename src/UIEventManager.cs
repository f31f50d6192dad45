/// <summary>
/// Acts as a shared hub through which UI code raises events and listens for them. Each event has a
/// Fire or Request method that calls its current subscribers with the given arguments, or does
/// nothing when there are none. Callers reach it through the lazily created Instance, so publishers
/// and subscribers only meet when both use that same object. The manager keeps no state beyond that
/// instance and the subscriber lists, and it passes arguments on unchanged. The fortune browser
/// open event is the exception: it first loads the browser scene when no controller is present,
/// then raises itself again once loading completes.
/// </summary>
public class UIEventManager {
	/// <summary>
	/// Holds the shared manager and stays null until Instance is first read.
	/// </summary>
	private static UIEventManager _instance;
	/// <summary>
	/// These are signatures for this class's own events; the other events reuse handler types from
	/// PokerDelegates.
	/// </summary>
	public delegate void FortuneBrowserFortuneSelectedEvent (int aFortuneID);
	public delegate void FortuneBrowserOpenCloseEvent (FortuneBrowserUIController.FortuneBrowserOpenStates aPlayerProfileOpenState, IQ.Player aPlayer);
	public delegate void FortuneDetailViewOpenCloseEvent(SidebarDetailView.SidebarDetailOpenStates aOpenState);
	public delegate void MiniPlayerProfileShowHideEvent (bool aMiniPlayerProfileOpen, IQ.Player aPlayer = null);
	public delegate void MobileSideMenuOpenCloseEvent (MobileSideMenuController.MobileSideMenuOpenStates aOpenCloseState);
	public delegate void ShopStatusCompleted(bool aSuccess);
	public delegate void ThrobberUIRequest(bool aWait, ThrobberUIController.RequestIDs aRequestID);
	public delegate void SharedContentRequest(SharedContent.Types aContentType, System.Collections.Generic.List<SharedContent.Types> ContentAliases = null, bool aForced = false);
	public delegate void SidebarOpenCloseChanged (SidebarUIController.SidebarOpenStates aSidebarOpenState);
	public delegate void SidebarOpenCloseChanging (SidebarUIController.SidebarOpenStates aSidebarOpenState);
	public delegate void SidebarOpenCloseRequest (SidebarUIController.SidebarOpenActions aAction, SidebarUIController.SidebarOpenStates aSide);
	public delegate void SidebarStateRequest(SidebarUIController.SidebarOpenStates aState);
	public delegate void ShowFortuneDetailEvent (int aFortuneID);
	public delegate void ShowPositionDelegate(IQ.ScoreModel.ScoreType aType, int? aOldPosition = null, int? aNewPosition = null);

	/// <summary>
	/// Values passed to FireTurnActionTaken and forwarded unchanged to TurnActionTaken subscribers.
	/// </summary>
	public enum UIElements {
		OwnPlayerButtons,
		TurnTimer,
		RaiseSlider
	}

	/// <summary>
	/// The constructor is public, so code can create further managers whose events are separate
	/// from those on Instance.
	/// </summary>
	public UIEventManager() { }

	/// <summary>
	/// Creates the manager on the first read and returns the same object on every later read, so
	/// all users of Instance share one set of subscriber lists.
	/// </summary>
	public static UIEventManager Instance {
		get {
			if(_instance == null) { _instance = new UIEventManager(); }
			return _instance;
		}
	}

	public event PokerDelegates.VoidHandler WinningCardsRevealed;
	public void FireWinningCardsRevealed() {
		// The null check makes firing with no subscribers a no-op instead of a
		// NullReferenceException; every Fire and Request method below follows this pattern.
		if(WinningCardsRevealed != null) { WinningCardsRevealed(); }
	}

	public event PokerDelegates.VoidHandler WinnerRevealed;
	public void FireWinnerRevealed() {
		if(WinnerRevealed != null) { WinnerRevealed(); }
	}

	public event PokerDelegates.OwnTurnActionTakenDelegate TurnActionTaken;
	public void FireTurnActionTaken(UIElements aUIElement) {
		if(TurnActionTaken != null) { TurnActionTaken(aUIElement); }
	}

	public event SharedContentRequest OnSharedContentRequest;
	/// <summary>
	/// A null alias list and the forced flag are handed on as given, so subscribers must cope with
	/// a null ContentAliases.
	/// </summary>
	public void FireSharedContentRequest(SharedContent.Types aContentType, System.Collections.Generic.List<SharedContent.Types> ContentAliases = null, bool aForced = false) {
		if(OnSharedContentRequest != null) {
			OnSharedContentRequest(aContentType, ContentAliases, aForced);
		}
	}

	public event PokerDelegates.BoolHandler OnScoreImprovementEvent;
	public void FireScoreImprovementEvent(bool aInEffect) {
		if(OnScoreImprovementEvent != null) { OnScoreImprovementEvent(aInEffect); }
	}

	public event ShowPositionDelegate ShowImprovedPositionEvent;
	/// <summary>
	/// Either position may be null, which is the default, and subscribers receive the values
	/// exactly as passed.
	/// </summary>
	public void FireShowImprovedPosition(IQ.ScoreModel.ScoreType aType, int? aOldPosition = null, int? aNewPosition = null){
		if(ShowImprovedPositionEvent != null){ShowImprovedPositionEvent(aType, aOldPosition, aNewPosition);}
	}

	public event PokerDelegates.VoidHandler OnSidebarDefaultConfigEvent;
	public void FireSidebarDefaultConfigEvent() {
		if(OnSidebarDefaultConfigEvent != null) { OnSidebarDefaultConfigEvent(); }
	}

	public event SidebarStateRequest OnSidebarStateRequest;
	/// <summary>
	/// Like the other Request methods, this only broadcasts the request; any actual change of
	/// sidebar state is left to subscribers.
	/// </summary>
	public void RequestSidebarState(SidebarUIController.SidebarOpenStates aState){
		if(OnSidebarStateRequest != null){OnSidebarStateRequest(aState);}
	}

	public event SidebarOpenCloseRequest OnSidebarOpenCloseRequest;
	public void RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions aAction, SidebarUIController.SidebarOpenStates aSide) {
		if(OnSidebarOpenCloseRequest != null) { OnSidebarOpenCloseRequest(aAction, aSide); }
	}

	public event SidebarOpenCloseChanging OnSidebarOpenCloseChanging;
	public void FireSidebarOpenCloseChanging(SidebarUIController.SidebarOpenStates aSidebarOpenState) {
		if(OnSidebarOpenCloseChanging != null) { OnSidebarOpenCloseChanging(aSidebarOpenState); }
	}

	public event SidebarOpenCloseChanged OnSidebarOpenCloseChanged;
	public void FireSidebarOpenCloseChanged(SidebarUIController.SidebarOpenStates aSidebarOpenState) {
		if(OnSidebarOpenCloseChanged != null) { OnSidebarOpenCloseChanged(aSidebarOpenState); }
	}

	public event FortuneDetailViewOpenCloseEvent OnFortuneDetailViewOpenCloseEvent;
	public void FireFortuneDetailViewOpenCloseEvent(SidebarDetailView.SidebarDetailOpenStates aOpenState) {
		if (OnFortuneDetailViewOpenCloseEvent != null) { OnFortuneDetailViewOpenCloseEvent(aOpenState); }
	}

	public event ShowFortuneDetailEvent OnShowFortuneDetailEvent;
	public void FireShowFortuneDetailEvent(int aFortuneID) {
		if (OnShowFortuneDetailEvent != null) { OnShowFortuneDetailEvent(aFortuneID); }
	}

	public event MiniPlayerProfileShowHideEvent OnMiniPlayerProfileShowHideEvent;
	/// <summary>
	/// The player may be omitted, in which case subscribers receive null.
	/// </summary>
	public void FireMiniPlayerProfileShowHideEvent(bool aMiniPlayerProfileOpen, IQ.Player aPlayer = null) {
		if(OnMiniPlayerProfileShowHideEvent != null) { OnMiniPlayerProfileShowHideEvent(aMiniPlayerProfileOpen, aPlayer); }
	}

	public event FortuneBrowserOpenCloseEvent OnFortuneBrowserOpenCloseEvent;
	/// <summary>
	/// Only the OPEN state can trigger scene loading; every other state goes straight to the
	/// subscribers. For example, opening while no FortuneBrowserUIController exists hands this
	/// method and both arguments to LoadSceneAndThen. After the scene loads, that call finds the
	/// controller, skips the branch and reaches the invoke below.
	/// </summary>
	public void FireFortuneBrowserOpenCloseEvent(FortuneBrowserUIController.FortuneBrowserOpenStates aPlayerProfileOpenState, IQ.Player aPlayer) {
		// do not fire if the player profile UI is not loaded into the scene
		if (aPlayerProfileOpenState == FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN && !UnityEngine.Object.FindObjectOfType<FortuneBrowserUIController>()) {
			// load the scene and then run the event
			LoadingUIController.Instance.LoadSceneAndThen(SceneDefinitions.FORTUNEBROWSER, typeof(FortuneBrowserUIController), Instance.FireFortuneBrowserOpenCloseEvent, aPlayerProfileOpenState, aPlayer);
			// Returning here stops subscribers from being told twice, because the call made after
			// loading raises the event.
			return;
		}
		// The deferred call targets Instance rather than this object, so on a separately
		// constructed manager the delayed event reaches the singleton's subscribers.
		if(OnFortuneBrowserOpenCloseEvent != null) { OnFortuneBrowserOpenCloseEvent(aPlayerProfileOpenState, aPlayer); }
	}

	public event FortuneBrowserFortuneSelectedEvent OnFortuneBrowserFortuneSelectedEvent;
	public void FireFortuneBrowserFortuneSelectedEvent(int aFortuneID) {
		if(OnFortuneBrowserFortuneSelectedEvent != null) { OnFortuneBrowserFortuneSelectedEvent(aFortuneID); }
	}

	public event PokerDelegates.VoidHandler OnShopStatusPending;
	public void FireShopStatusPending() {
		if(OnShopStatusPending != null) { OnShopStatusPending(); }
	}

	public event ShopStatusCompleted OnShopStatusCompleted;
	public void FireShopStatusCompleted(bool aSuccess) {
		if(OnShopStatusCompleted != null) { OnShopStatusCompleted(aSuccess); }
	}

	public event ThrobberUIRequest OnThrobberUIRequest;
	public void FireThrobberUIRequest(bool aWait, ThrobberUIController.RequestIDs aRequestID) {
		if(OnThrobberUIRequest != null) { OnThrobberUIRequest(aWait, aRequestID); }
	}

	public event PokerDelegates.VoidHandler ScoreShowingAllowed;
	public void FireScoreShowingAllowed() {
		if(ScoreShowingAllowed != null) { ScoreShowingAllowed(); }
	}

	public event PokerDelegates.VoidHandler ShowGameLogEvent;
	public void FireShowGameLog() {
		if(ShowGameLogEvent != null) { ShowGameLogEvent(); }
	}

	public event MobileSideMenuOpenCloseEvent OnMobileSideMenuOpenCloseEvent;
	public void FireMobileSideMenuOpenCloseEvent(MobileSideMenuController.MobileSideMenuOpenStates aOpenCloseState) {
		if(OnMobileSideMenuOpenCloseEvent != null) { OnMobileSideMenuOpenCloseEvent(aOpenCloseState); }
	}
}
