/*
 * Keeps the own-player panel's name, avatar, cash and wealth current as server and game events
 * report changes. Init wires the event handlers. The first game state change then sets the name
 * and avatar and subscribes to own-user changes. A refresh goes through GetPlayerInfo, which
 * requests stats and user data, and each reply flows into UpdatePlayerInfo. UpdatePlayerInfo
 * either writes the totals at once or flashes and counts them up frame by frame. A shop purchase
 * puts a hold on plain refreshes, so winnings revealed meanwhile don't jump the numbers; the hold
 * ends when a count-up finishes, nothing changed, or the purchase fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SELRANEX;

// Handles the display of player profile photo/wealth in the upper left.
public class MiniPlayerInfo : MonoBehaviour {
	/// <summary>
	/// Location key for analytics; its name becomes the dictionary key of each UI event sent from
	/// this panel.
	/// </summary>
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;
	
	[Header("UI Elements")]
	public Image PlayerAvatar;
	public Text PlayerName;
	public Text PlayerWealth;
	public Text PlayerCash;
	public RectTransform UpdateFlash;
	public WealthStatusFrame WealthFrame;
	public WealthStatusBackground WealthBackground;
	/// <summary>
	/// Every entry is given the new wealth on each UpdateWealth call.
	/// </summary>
	public List<WealthStatusText> WealthTexts = new List<WealthStatusText>();

	// ----------------------------
	// Properties
	// ----------------------------
	protected IQ.Player _player { get { 
			// Logs when the model has no own user, then still returns the model's result; the
			// lookup runs again on every access.
			if(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser() == null) {
				UnityEngine.Debug.LogErrorFormat("MiniPlayerInfo: Could not get reference to player's own IQ.Player object!");
			}
		return PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser(); } }
	protected Camera _uiCamera;
	
	/// <summary>
	/// Right-sidebar content that was active before the profile opened, restored when a second
	/// click closes it.
	/// </summary>
	private SharedContent.Types _previousActiveContent;

	/// <summary>
	/// Target cash, fed by the own chips total event and by the stats reply; _visibleCashTotal is
	/// what the label currently shows.
	/// </summary>
	protected long _lastKnownCashTotal;
	/// <summary>
	/// Unlike cash, the wealth target is read live from the own user's Score, and is 0 when there
	/// is no own user.
	/// </summary>
	protected long _lastKnownWealthTotal { get { 
			if(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser() == null) {
				return 0;
			} else {
				return PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score; 
			}
		} 
	}
	protected long _visibleWealthTotal;
	protected long _visibleCashTotal;
	
	protected bool _firstUpdateDone = false;
	/// <summary>
	/// Set by GetPlayerInfo so the stats reply handler refreshes the display once.
	/// </summary>
	protected bool _updateAfterReceive = false;
	/// <summary>
	/// Set by GetPlayerInfo so the next own-user change passes the seated, non-spectating filter
	/// once.
	/// </summary>
	protected bool _updateAfterIQUserReceive = false;
	/// <summary>
	/// True from the start of a shop purchase until its result is shown; blocks non-animated
	/// refreshes.
	/// </summary>
	protected bool _holdUpdatesForClaim = false;
	/// <summary>
	/// Records winnings revealed during the hold, so a failed purchase still triggers a refresh.
	/// </summary>
	protected bool _pendingWinningsUpdate = false;
	
	protected Vector3 _flashStartPosition = Vector3.zero;
	
	/// <summary>
	/// Consumed by the next UpdatePlayerInfo call, which then takes the flash-and-count path.
	/// </summary>
	protected bool _animateUpdate = false;
	/// <summary>
	/// Kept so a new count-up can stop the one still running on the same label.
	/// </summary>
	protected IEnumerator CashUpdateAnimationCoroutine;
	protected IEnumerator WealthUpdateAnimationCoroutine;

	// ---------------------------
	// Event Handlers
	// ---------------------------
	public virtual void MiniInfoClicked() {
		// A click while the sidebar profile already shows this player closes it; otherwise the
		// click opens it for this player.
		if(SidebarMiniPlayerProfile.ProfileOpenState == SidebarMiniPlayerProfile.SidebarDetailOpenStates.OPEN && SidebarMiniPlayerProfile.ProfilePlayer.id == _player.id) {
			// With nothing remembered, the current right content is requested again instead.
			if(_previousActiveContent == SharedContent.Types.NONE) {
				UIEventManager.Instance.FireSharedContentRequest(SidebarUIController.ActiveContentRight, null);
			} else {
				UIEventManager.Instance.FireSharedContentRequest(_previousActiveContent, null, true);
			}
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.RIGHT);
			UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent (false, null);
		} else {
			SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { {AnalyticsLocation.ToString (), UIAnalyticsConfig.UIActionIDs.OpenPlayerProfileClicked.ToString ()} });
			// Remembers what the right sidebar showed so the close branch can restore it.
			_previousActiveContent = SidebarUIController.ActiveContentRight;
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.OPEN, SidebarUIController.SidebarOpenStates.RIGHT);
			UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent (true, _player);
		}
	}
	
	/// <summary>
	/// Fetches fresh totals and animates them once they arrive.
	/// </summary>
	public void UpdateMoneyAfterDailyChallengeReward() {
		_animateUpdate = true;
		GetPlayerInfo(true);
	}
	
	private void HandleGameStateChangedEvent(string aOldState, string aNewState) {
		// Unsubscribes first, so this setup runs only on the first state change after Init.
		StateEngine.StateChanged -= HandleGameStateChangedEvent;

		// Own-user model changes are handled only from this point on.
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandleOwnPlayerChangedEvent;

		PlayerName.text = _player.firstName.ToUpper();
		ProfilePictureCache.Instance.LoadProfilePictureToImage(_player, PlayerAvatar, null, false);
		
		UpdatePlayerInfo();
	}
	
	protected void HandleShopStatusPendingEvent()
	{
		_holdUpdatesForClaim = true;
	}
	
	protected void HandleShopStatusCompletedEvent(bool aSuccess)
	{
		// A failed purchase with no winnings waiting just lifts the hold; nothing needs redrawing.
		if (!aSuccess && !_pendingWinningsUpdate)
		{
			_holdUpdatesForClaim = false;
			return;
		}
		
		// On success the totals are fetched and animated. On failure with winnings waiting, the
		// hold is cleared first, because UpdatePlayerInfo would otherwise drop the plain update.
		if (aSuccess)
		{
			_animateUpdate = true;
		}
		else
		{
			_holdUpdatesForClaim = false;
			_pendingWinningsUpdate = false;
		}
		
		GetPlayerInfo(true);
	}
	
	private void HandleAcceptGiftSuccessEvent(IQ.JSON.IQAcceptGiftResponse aResponse) {
		// Gift acceptance refreshes without flash or count-up.
		_animateUpdate = false;
		GetPlayerInfo(true);
	}
	
	private void HandleFreeChipsClaimSuccessEvent(int aProductID, long aChipsAdded, int aGoldAdded, int aWaitSecondsLeft) {
		// A free chips claim also refreshes directly, and that refresh is blocked while a purchase
		// hold is active.
		_animateUpdate = false;
		GetPlayerInfo(true);
	}
	
	private void HandleWinningCardsRevealedEvent()
	{
		// During a purchase hold the refresh is deferred and recorded for
		// HandleShopStatusCompletedEvent.
		if (_holdUpdatesForClaim)
		{
			_pendingWinningsUpdate = true;
			return;
		}
		UpdatePlayerInfo();
	}

	protected void HandleOwnPlayerChangedEvent(IQ.PlayersModel.KeyType aChangedKey) {
		// Other model keys are ignored.
		if(aChangedKey != IQ.PlayersModel.KeyType.ownUser) {
			return;
		}
		
		// The local player model is never updated when we spectate
		if(PokerIQLogic.Instance.GameModel.OwnPlayer != null && !PokerIQLogic.Instance.GameModel.IsSpectating && !_updateAfterIQUserReceive) { 
			return;
		}

		// Clears the one-shot flag so later own-user changes are filtered again.
		_updateAfterIQUserReceive = false;
		
		UpdatePlayerInfo();
	}
	
	protected void HandleOwnChipsTotalUpdatedEvent() {
		// The total is always cached, but the panel is redrawn only when the game model has no own
		// player.
		_lastKnownCashTotal = PokerIQLogic.Instance.PlayerModel.OwnChipsTotal;
		
		if(PokerIQLogic.Instance.GameModel.OwnPlayer == null) {
			UpdatePlayerInfo();
		}
	}
	
	protected void HandlePlayerInfoReceivedEvent(int aUserID) {
		// Replies for other users are ignored and leave the subscription in place.
		if(aUserID != _player.id) {
			return;
		}
		
		// Drops the subscription added by GetPlayerInfo once this player's reply arrives.
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandlePlayerInfoReceivedEvent;
		
		if (PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(aUserID) == null) {
			UnityEngine.Debug.LogWarning("SidebarMiniPlayerInfo::HandleUserDataReceivedEvent: GetAnyUserStats returned null");
			return;
		}
		
		// The chips from the stats overwrite the cached cash target.
		_lastKnownCashTotal = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(_player.id).chips;
		
		// Refreshes only when GetPlayerInfo asked for it, and only once.
		if(_updateAfterReceive) {
			_updateAfterReceive = false;
			UpdatePlayerInfo();
		}
	}

	// ---------------------------
	// Methods
	// ---------------------------
	protected void GetPlayerInfo(bool aUpdatePlayerInfoAfterwards = false) {
		// Both flags take the same argument, so either reply may call UpdatePlayerInfo; the first
		// call consumes _animateUpdate.
		_updateAfterReceive = aUpdatePlayerInfoAfterwards;
		_updateAfterIQUserReceive = aUpdatePlayerInfoAfterwards;

		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandlePlayerInfoReceivedEvent;
		// The stats reply is handled by HandlePlayerInfoReceivedEvent.
		PokerIQLogic.Instance.CommonController.RequestUserStats(_player.id);
		
		PokerIQLogic.Instance.IQFront.userController.User(new List<int> { _player.id }, true);
	}
	
	protected void UpdatePlayerInfo() {
		// While a purchase hold is active, only an animated update gets through.
		if(_holdUpdatesForClaim && !_animateUpdate) {
			return;
		}
		
		if(_animateUpdate) {
			_animateUpdate = false;
			
			// Play flash animation
			FlashInfo();
			
			// Nothing to count up, so no coroutine will lift the hold.
			if(_visibleCashTotal == _lastKnownCashTotal && _visibleWealthTotal == _lastKnownWealthTotal) {
				_holdUpdatesForClaim = false;
				_pendingWinningsUpdate = false;
			}
			
			// Update cash
			if(_visibleCashTotal != _lastKnownCashTotal) {
				// Restarts from the current visible value, so two count-ups never run on one
				// label.
				if(CashUpdateAnimationCoroutine != null) {
					StopCoroutine(CashUpdateAnimationCoroutine);
				}
				CashUpdateAnimationCoroutine = CashUpdateAnimation(_lastKnownCashTotal);
				StartCoroutine (CashUpdateAnimationCoroutine);
			}
			
			// Update wealth
			if(_visibleWealthTotal != _lastKnownWealthTotal) {
				if(WealthUpdateAnimationCoroutine != null) {
					StopCoroutine(WealthUpdateAnimationCoroutine);
				}
				WealthUpdateAnimationCoroutine = WealthUpdateAnimation(_lastKnownWealthTotal);
				StartCoroutine (WealthUpdateAnimationCoroutine);
			}
		} else {
			// Plain path: both labels jump straight to their targets.
			UpdateCash (_lastKnownCashTotal);
			UpdateWealth (_lastKnownWealthTotal);
		}
	}
	
	protected void FlashInfo() {
		// Cancels any running flash and resets its position, so rapid updates restart the sweep
		// from the start.
		LeanTween.cancel (UpdateFlash.gameObject);
		UpdateFlash.localPosition = _flashStartPosition;
		
		UpdateFlash.gameObject.SetActive (true);
		// Moves to the mirrored Y, for example from 40 to -40, over 0.5 seconds, then hides the
		// flash.
		LeanTween.moveLocalY (UpdateFlash.gameObject, (_flashStartPosition.y * -1f), 0.5f).setOnComplete (FlashCleanup);
	}
	
	protected void FlashCleanup() {
		UpdateFlash.gameObject.SetActive (false);
	}
	
	protected void UpdateCash(long aCash) {
		// Sets the visible value as well as the label, so a running count-up continues from here.
		_visibleCashTotal = aCash;
		PlayerCash.text = PokerMisc.FormatChipAmountWithDollarSign(_visibleCashTotal);
	}
	
	protected void UpdateWealth(long aWealth) {
		_visibleWealthTotal = aWealth;
		PlayerWealth.text = PokerMisc.FormatChipAmountWithDollarSign(_visibleWealthTotal);
		
		// The background, the frame and every wealth text each receive the raw wealth value.
		WealthBackground.Init (aWealth);
		WealthFrame.InitWithWealth (aWealth);
		
		for(int i=0; i<WealthTexts.Count; i++) {
			WealthTexts[i].Init(aWealth);
		}
	}
	
	/// <summary>
	/// Counts up over about 30 frames. From 400 to 1000 the step is 600 / 30 = 20 per frame. A gap
	/// of 10 gives a step of 0, clamped to 1, so it takes 10 frames.
	/// </summary>
	private IEnumerator CashUpdateAnimation (long aNewCashTotal) {
		const int _animationTimer = 30;
		long _updateStep = (aNewCashTotal - _visibleCashTotal) / _animationTimer;
		if(_updateStep < 1) {
			_updateStep = 1;
		}
		
		// Counts up only: for a lower total the loop is skipped and the value is set at once.
		while (_visibleCashTotal < aNewCashTotal) {
			_visibleCashTotal += _updateStep;
			if(_visibleCashTotal > aNewCashTotal) {
				_visibleCashTotal = aNewCashTotal;
			}
			PlayerCash.text = PokerMisc.FormatChipAmountWithDollarSign(_visibleCashTotal);
			yield return new WaitForEndOfFrame ();
		}
		
		// Here the hold on updates is lifted once a count-up reaches its target; a coroutine
		// stopped early leaves both flags as they are.
		_holdUpdatesForClaim = false;
		_pendingWinningsUpdate = false;
		
		// The final write also sets the label when the loop never ran.
		UpdateCash (aNewCashTotal);		
	}
	
	private IEnumerator WealthUpdateAnimation (long aNewWealthTotal) {
		const int _animationTimer = 30;
		// Uses the same stepping as the cash count-up, applied to wealth.
		long _updateStep = (aNewWealthTotal - _visibleWealthTotal) / _animationTimer;
		if(_updateStep < 1) {
			_updateStep = 1;
		}
		
		while (_visibleWealthTotal < aNewWealthTotal) {
			_visibleWealthTotal += _updateStep;
			if(_visibleWealthTotal > aNewWealthTotal) {
				_visibleWealthTotal = aNewWealthTotal;
			}
			PlayerWealth.text = PokerMisc.FormatChipAmountWithDollarSign(_visibleWealthTotal);
			yield return new WaitForEndOfFrame ();
		}

		// Whichever count-up finishes first lifts the hold, even if the other is still running.
		_holdUpdatesForClaim = false;
		_pendingWinningsUpdate = false;

		// Also updates the background, frame and wealth texts, which the loop leaves untouched.
		UpdateWealth (aNewWealthTotal);
	}

	// ---------------------------
	// Setup
	// ---------------------------
	public void Init() {
		SELRANEX.Debug.Log ("MiniPlayerInfo::Init", SELRANEX.Debug.cat.LOADING);
		
		// On WebGL and tablet the panel is widened to the sidebar width and keeps its height.
		if(MasterUIController.Device == MasterUIController.Devices.WEBGL || MasterUIController.Device == MasterUIController.Devices.TABLET) {
			RectTransform _rectTransform = GetComponent<RectTransform>();
			_rectTransform.sizeDelta = new Vector2(SidebarUIController.SidebarWidth, _rectTransform.sizeDelta.y);
		}
		
		// Needs a UI camera tagged in the scene; it is looked up once here.
		_uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		
		// Captures the flash's resting position before hiding it; FlashInfo resets to this value
		// and mirrors it.
		_flashStartPosition = UpdateFlash.localPosition;
		UpdateFlash.gameObject.SetActive (false);

		// Name, avatar and the own-user subscription wait for the first state change.
		StateEngine.StateChanged += HandleGameStateChangedEvent;
		
		UIEventManager.Instance.OnShopStatusPending += HandleShopStatusPendingEvent;
		UIEventManager.Instance.OnShopStatusCompleted += HandleShopStatusCompletedEvent;
		PokerIQLogic.Instance.CommonController.BuyFreeProductSuccessEvent += HandleFreeChipsClaimSuccessEvent;
		PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent += HandleAcceptGiftSuccessEvent;
		UIEventManager.Instance.WinningCardsRevealed += HandleWinningCardsRevealedEvent;
		PokerIQLogic.Instance.PlayerModel.OwnChipsTotalUpdated += HandleOwnChipsTotalUpdatedEvent;
	}
	
	/// <summary>
	/// Unsubscribes the handlers below from the shared instances so they stop calling into this
	/// destroyed component.
	/// </summary>
	protected void OnDestroy() {
		UIEventManager.Instance.OnShopStatusPending -= HandleShopStatusPendingEvent;
		UIEventManager.Instance.OnShopStatusCompleted -= HandleShopStatusCompletedEvent;
		PokerIQLogic.Instance.CommonController.BuyFreeProductSuccessEvent -= HandleFreeChipsClaimSuccessEvent;
		PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent -= HandleAcceptGiftSuccessEvent;
		UIEventManager.Instance.WinningCardsRevealed -= HandleWinningCardsRevealedEvent;
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandleOwnPlayerChangedEvent;
		PokerIQLogic.Instance.PlayerModel.OwnChipsTotalUpdated -= HandleOwnChipsTotalUpdatedEvent;
	}
}
