using System.Collections.Generic;
using SELRANEX;
using IQ;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slide-down friend-request pop-up driven by one countdown: when it expires, a closed pop-up tries
/// to open and an open one closes. A zero timer means idle, so nothing happens until an event
/// starts a show.
/// </summary>
public class FriendRequestNotification : MonoBehaviour
{
	public enum NotificationStates { OPEN, CLOSED, ANIMATING };
	/// <summary>
	/// Static, so every instance shares one state. Other code can read whether the pop-up is open
	/// or mid-tween without holding a reference.
	/// </summary>
	[HideInInspector] public static NotificationStates NotificationState = NotificationStates.CLOSED;

	[Header("Settings")]
	public bool PrintDebug;

	[Header("UI Elements")]
	public Text NotificationMessage;
	public RectTransform NotificationRect;

	// PREFIX: "New Friend Request From". "Look what you got in they mail! Friend request from". "All the cool kids are asking to be your friend! Request comes from"
	public List<string> PrefixMessages = new List<string>();

	// SUFFIX: "Awaits Approval". "is looking for a new friend", "wants to add you as a friend! Do you accept?"
	public List<string> SuffixMessages = new List<string>();

	// Private vars
	private NotificationStates _nextNotificationState;
	private Vector2 _notificationSize = Vector2.zero;
	private Vector2 _notificationOpenSize = Vector2.zero;
	private Vector2 _notificationClosedSize = Vector2.zero;
	/// <summary>
	/// Seconds an opened pop-up stays before closing itself.
	/// </summary>
	private float _notificationVisibleTime = 60.0f;
	/// <summary>
	/// Seconds to wait after closing before the next request is rotated in.
	/// </summary>
	private float _notificationCooldownTime = 20.0f;
	private int _requestCounter = 0;
	private IQ.Player _requestFrom = null;
	private IQ.Player _storedRequestFrom = null;
	private float _notificationTimer = 0.0f;
	/// <summary>
	/// Zero, so every "retry later" path sets the timer to 0, which Update treats as idle. A
	/// blocked show is then only retried when an event calls ShowNotification again.
	/// </summary>
	private float _notificationRetryTime = 0.0f;
	private bool _scoreImprovementInProgress = false;

	private void Update()
	{
		// Exactly zero is the idle marker. The timer is clamped to 0 below so it lands on this
		// value rather than going negative.
		if (_notificationTimer == 0.0f) { return; }

		_notificationTimer -= Time.deltaTime;

		if (_notificationTimer <= 0.0f)
		{
			_notificationTimer = 0.0f;

			if (NotificationState == NotificationStates.CLOSED)
				ShowNotification(true);
			else if (NotificationState == NotificationStates.OPEN)
				ShowNotification(false);
		}
	}

	/// <summary>
	/// Showing Player's Profile
	/// </summary>
	public void NotificationClicked()
	{
		// Null while nothing is shown, or after the request was moved into the stored slot.
		if (_requestFrom == null) { return; }

		// Open Buddies only if nothing is showing on the right side
		if (SidebarUIController.ActiveContentRight == SharedContent.Types.NONE)
			UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.FRIENDS);

		UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent(true, _requestFrom);
	}

	/// <summary>
	/// Called when the button on the Notification is clicked to either Accept or Reject friend request
	/// </summary>
	/// <param name="aAccept"></param>
	public void ButtonActionClicked(bool aAccept)
	{
		// Ignored mid-tween so a click cannot act on a request that is being swapped out.
		if (NotificationState == NotificationStates.ANIMATING) { return; }

		if (aAccept)
			PokerIQLogic.Instance.CommonController.BuddyRequestAccept(_requestFrom.id);
		else
			PokerIQLogic.Instance.CommonController.BuddyRequestReject(_requestFrom.id);
	}

	#region Event handlers

	/// <summary>
	/// Event handler for when Friend Requests list has been updated; if List is available for more than one, 
	/// this event is called again after Target action has been done (accept/reject), causing the Notification
	/// to show again on the next available request, if any.
	/// </summary>
	private void HandleFriendRequestsUpdatedEvent()
	{
		// Only starts a show when idle and closed, so a list refresh does not cut short a running
		// visible or cooldown period.
		if (NotificationState == NotificationStates.CLOSED && _notificationTimer == 0.0f)
			ShowNotification(true);
	}

	/// <summary>
	/// Event handler for when player has reacted to a Buddy Request - either accepted or rejected the request.
	/// This event is called BEFORE HandleFriendRequestsUpdatedEvent() event above, which will result either in:
	///   NO request if this the Only request available, thus leaving the notification closed OR
	///   NEW request if there is more than one, in which case the notification will be shown again after short timer.
	/// If further more requests are available by now, the notification will be shown again after short timer, regardless
	/// which request is clicked.
	/// </summary>
	/// <param name="aUserID"></param>
	/// <param name="aAccepted"></param>
	private void HandleBuddyRequestReactionEvent(int aUserID, bool aAccepted)
	{
		// Closes only if the reacted request is the one on screen; reactions to other requests
		// leave the pop-up alone.
		if (NotificationState == NotificationStates.OPEN && aUserID == _requestFrom.id)
		{
			ShowNotification(false);
		}
		// Shown request was removed from list but is not shown anymore;
		// clear any stored request from the stored one
		else if (_storedRequestFrom != null && aUserID == _storedRequestFrom.id)
		{
			_storedRequestFrom = null;
		}
	}

	/// <summary>
	/// Event handler for when Buddies list has been received.
	/// </summary>
	private void HandleBuddiesUpdatedEvent()
	{
	}

	/// <summary>
	/// Event handler for when Score Improvement animation is about to start
	/// </summary>
	/// <param name="aType"></param>
	/// <param name="aOldPosition"></param>
	/// <param name="aNewPosition"></param>
	private void HandleShowPositionEvent(ScoreModel.ScoreType aType, int? aOldPosition, int? aNewPosition)
	{
		_scoreImprovementInProgress = true;
	}

	/// <summary>
	/// Event handler for Score Improvement animation start and end
	/// </summary>
	/// <param name="aInEffect"></param>
	private void HandleScoreImprovementEvent(bool aInEffect)
	{
		_scoreImprovementInProgress = aInEffect;
	}

	/// <summary>
	/// Event handler for website dialogs, commonly shown from lobby / main screen
	/// </summary>
	/// <param name="aType"></param>
	/// <param name="aParams"></param>
	/// <param name="aForceOnTop"></param>
	private void HandleShowDialogEvent(DialogUIControllerActual.DialogsAvailable aType, PokerDialogParameters aParams, bool aForceOnTop)
	{
		// A dialog is about to cover the pop-up, so the shown request is parked to be shown again
		// first later.
		if (NotificationState == NotificationStates.OPEN)
			StoreShownFriendRequest();
	}

	#endregion

	/// <summary>
	/// Method that handles showing or hiding the notification with all its parameters
	/// </summary>
	/// <param name="aShow"></param>
	private void ShowNotification(bool aShow)
	{
		// Do nothing while animating or when already in the requested state
		if (NotificationState == NotificationStates.ANIMATING ||
			(aShow && NotificationState == NotificationStates.OPEN) ||
			(!aShow && NotificationState == NotificationStates.CLOSED))
			{ return; }

		// Checks apply only to showing; hiding is never blocked.
		if (aShow && !CanShowNotification(aShow)) { return; }

		// Set before the tween starts so repeated calls during the 1-second animation are rejected
		// by the guard above.
		NotificationState = NotificationStates.ANIMATING;

		if (aShow)
		{
			// Filled before opening so the text is in place while the panel grows.
			PopulateNotification();
			_nextNotificationState = NotificationStates.OPEN;
		}
		else
		{
			_nextNotificationState = NotificationStates.CLOSED;
		}

		float newHeight = aShow ? _notificationOpenSize.y : _notificationClosedSize.y;

		// Tweens only the height from its current value. The width stays as copied from
		// _notificationSize in ResizeNotification.
		LTDescr showTween = LeanTween.value(NotificationRect.gameObject, ResizeNotification, NotificationRect.sizeDelta.y, newHeight, 1.0f);
		if (showTween != null)
		{
			showTween.setOnComplete(ShowHideCleanUp);

			if (aShow)
				showTween.setEase(LeanTweenType.easeOutBounce);
			else	
				showTween.setEase(LeanTweenType.easeOutQuart);
		}
	}

	/// <summary>
	/// Method to check some special cases before calling the notification in.
	/// </summary>
	/// <param name="aShow"></param>
	/// <returns></returns>
	private bool CanShowNotification(bool aShow)
	{
		// No requests means stop the timer completely instead of retrying. PopulateNotification
		// would also index an empty list.
		if (aShow && PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count == 0)
		{
			_notificationTimer = 0.0f;
			if (PrintDebug) { SELRANEX.Debug.LogWarningFormat("FriendRequestNotification::CanShowNotification: No Friend Requests available, not showing Friend Request Notification at this time", SELRANEX.Debug.cat.INIT); }
			return false;
		}

		// Is game open or is on turn - we're either playing or spectating the game. Do not show any dialogs if game is open && player is on turn.
		if (StateEngine.CurrentState == StateEngine.GAME && !PokerIQLogic.Instance.GameModel.IsSpectating && PokerIQLogic.Instance.RoundModel.OwnTurn)
		{
			// Each blocked case below sets the retry delay, so the show is attempted again once
			// that countdown runs out.
			_notificationTimer = _notificationRetryTime;
			if (PrintDebug) { SELRANEX.Debug.LogWarningFormat("FriendRequestNotification::CanShowNotification: It's player's turn right now, not showing Friend Request Notification at this time", SELRANEX.Debug.cat.INIT); }
			return false;
		}

		// On Lobby, not showing if Buddies are showing
		if (SidebarUIController.ActiveContentRight == SharedContent.Types.FRIENDS)
		{
			_notificationTimer = _notificationRetryTime;
			if (PrintDebug) { SELRANEX.Debug.LogWarningFormat("FriendRequestNotification::CanShowNotification: Player is viewing Friends list, not showing Friend Request Notification at this time", SELRANEX.Debug.cat.INIT); }
			return false;
		}

		// Not showing if any dialogs are open
		if (DialogManager.CurrentDialogType != DialogUIControllerActual.DialogsAvailable.None)
		{
			_notificationTimer = _notificationRetryTime;
			if (PrintDebug) { SELRANEX.Debug.LogWarningFormat("FriendRequestNotification::CanShowNotification: We're showing a dialog, not showing Friend Request Notification at this time", SELRANEX.Debug.cat.INIT); }
			return false;
		}

		// Don't show if Player Profile(s) is open
		if (SidebarMiniPlayerProfile.ProfileOpenState == SidebarMiniPlayerProfile.SidebarDetailOpenStates.OPEN)
		{
			_notificationTimer = _notificationRetryTime;
			if (PrintDebug) { SELRANEX.Debug.LogWarningFormat("FriendRequestNotification::CanShowNotification: Player is viewing someone's Profile, not showing Friend Request Notification at this time", SELRANEX.Debug.cat.INIT); }
			return false;
		}

		// Do not show if a Score improvement animation is playing.
		if (_scoreImprovementInProgress)
		{
			_notificationTimer = _notificationRetryTime;
			if (PrintDebug) { SELRANEX.Debug.LogWarningFormat("FriendRequestNotification::CanShowNotification: Score improvement animation in progress, not showing Friend Request Notification at this time", SELRANEX.Debug.cat.INIT); }
			return false;
		}

		return true;
	}

	/// <summary>
	/// Resize notification with call from tween
	/// </summary>
	/// <param name="aHeight"></param>
	private void ResizeNotification(float aHeight)
	{
		// _notificationSize keeps the width set in Init; only y follows the tween.
		_notificationSize.y = aHeight;
		NotificationRect.sizeDelta = _notificationSize;
	}

	/// <summary>
	/// Clean up after Show/Hide notification tween
	/// </summary>
	private void ShowHideCleanUp()
	{
		// A parked request takes priority: the retry delay is used instead of the visible or
		// cooldown time, so it comes back as soon as possible.
		NotificationState = _nextNotificationState;

		if (_storedRequestFrom != null)
		{
			_notificationTimer = _notificationRetryTime;
		}
		else if (NotificationState == NotificationStates.OPEN)
		{
			_notificationTimer = _notificationVisibleTime;
		}
		else if (NotificationState == NotificationStates.CLOSED)
		{
			_notificationTimer = _notificationCooldownTime;
		}
	}

	/// <summary>
	/// Method to fill in the notification with details
	/// </summary>
	private void PopulateNotification(IQ.Player aRequest = null)
	{
		// A parked request is reused once and then cleared, so it does not block the normal
		// rotation.
		if (_storedRequestFrom != null)
		{
			aRequest = _storedRequestFrom;
			_storedRequestFrom = null;
		}
		else if (aRequest == null)
		{
			// Restart counter if counter goes over
			if (_requestCounter >= PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count)
				_requestCounter = 0;

			aRequest = PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests[_requestCounter];
			_requestCounter++;
		}

		_requestFrom = aRequest;

		NotificationMessage.text = ConstructMessage(_requestFrom.firstName);
	}

	/// <summary>
	/// Method to construct random message from message prefixes/suffixes, also highlights Player name within the message
	/// </summary>
	/// <param name="aPlayerName"></param>
	/// <returns></returns>
	private string ConstructMessage(string aPlayerName)
	{
		string newMessage;

		// Range(0, 6) gives 0–5; values 3–5 choose the suffix form, so each form has an even 50%
		// chance.
		if (Random.Range(0, 6) > 2) // Create Suffix message
		{
			// Both message lists must be non-empty for the form that is chosen, otherwise indexing
			// throws.
			newMessage = "<color=#FFEE99>" + aPlayerName.ToUpper() + "</color> " + SuffixMessages[Random.Range(0, SuffixMessages.Count)].ToUpper();
		}
		else // Create Prefix message
		{
			newMessage = PrefixMessages[Random.Range(0, PrefixMessages.Count)].ToUpper() + " <color=#FFEE99>" + aPlayerName.ToUpper() + "</color>!";
		}

		return newMessage;
	}

	/// <summary>
	/// Method to store the Friend Request currently shown on this notification.
	/// This method is called when new dialog is about to show on top of this element.
	/// If new request is shown from background, it must be assigned the proper Target object
	/// to show in the case when it's shown from non-stored request.
	/// </summary>
	private void StoreShownFriendRequest()
	{
		// Keeps the first parked request if several dialogs open in a row.
		if (_storedRequestFrom != null) { return; }

		_storedRequestFrom = _requestFrom;
		_requestFrom = null;

		// Called after _requestFrom is cleared, so clicks during the closing tween do nothing.
		ShowNotification(false);
	}

	/// <summary>
	/// Method to initialize all detail related to notification
	/// </summary>
	public void Init()
	{
		// Width is matched to the sidebar's open shift; the height is kept.
		GetComponent<RectTransform>().sizeDelta = new Vector2(SidebarUIController.SidebarOpenShift, NotificationRect.sizeDelta.y);

		// Captures the authored size as the open size, then collapses the height to 0 as the
		// closed size and the starting size.
		_notificationSize = _notificationOpenSize = _notificationClosedSize = NotificationRect.sizeDelta;
		_notificationSize.y = _notificationClosedSize.y = 0.0f;
		NotificationRect.sizeDelta = _notificationClosedSize;

		// Sets the idle value, so the first show waits for a request or event handler to trigger
		// it.
		_notificationTimer = _notificationRetryTime;

		PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent += HandleFriendRequestsUpdatedEvent;
		PokerIQLogic.Instance.CommonController.BuddyRequestReactedToEvent += HandleBuddyRequestReactionEvent;
		PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent += HandleBuddiesUpdatedEvent;
		UIEventManager.Instance.ShowImprovedPositionEvent += HandleShowPositionEvent;
		UIEventManager.Instance.OnScoreImprovementEvent += HandleScoreImprovementEvent;

		DialogManager.ShowDialogEvent += HandleShowDialogEvent;
	}

	/// <summary>
	/// Unregister events
	/// </summary>
	private void OnDestroy()
	{
		PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent -= HandleFriendRequestsUpdatedEvent;
		PokerIQLogic.Instance.CommonController.BuddyRequestReactedToEvent -= HandleBuddyRequestReactionEvent;
		PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent -= HandleBuddiesUpdatedEvent;
		UIEventManager.Instance.ShowImprovedPositionEvent -= HandleShowPositionEvent;
		UIEventManager.Instance.OnScoreImprovementEvent -= HandleScoreImprovementEvent;

		DialogManager.ShowDialogEvent -= HandleShowDialogEvent;
	}
}
