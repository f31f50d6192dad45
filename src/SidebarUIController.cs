/*
 * Slides a left and a right sidebar panel open and closed with LeanTween and decides what content
 * each side shows. Requests arrive as UIEventManager events that Init subscribes to.
 * HeaderNaviExecute turns content requests into open/close requests, and
 * HandleSidebarOpenCloseEvent routes those to the four Open/Close methods. Those methods update
 * the static SidebarOpenState at once and lock their side until the tween's completion callback
 * fires, and the canvas is disabled once both sides end closed. Init must run before any request,
 * since it derives the open and closed positions from the panels' starting local positions.
 */
using IQ;
using UnityEngine;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;


public class SidebarUIController : MonoBehaviour 
{
	/// <summary>
	/// Panel width in canvas units; Init uses it as each panel's width and also as the distance a
	/// panel slides when it opens.
	/// </summary>
	[HideInInspector] public static float SidebarWidth = 510;
	public enum SidebarContent { ONAIR, FRIENDS, CITYLEADERBOARD, COUNTRYLEADERBOARD, WORLDLEADERBOARD }
	
	public enum SidebarOpenActions {OPEN, CLOSE}
	/// <summary>
	/// Used both to pick a side in requests (LEFT, RIGHT, BOTH) and to record which panels are
	/// currently open.
	/// </summary>
	public enum SidebarOpenStates {NONE, LEFT, RIGHT, BOTH}
	
	[Header("Init")]
	public SidebarOnAirCarousel 	SidebarOnAirCarousel;
	public SidebarFortuneDetail 	SidebarFortuneDetail;
	public SidebarScrollList 		LeaderboardScrollList;
	public LeaderboardContent		LeaderboardContent;
	public SidebarMiniPlayerProfile SidebarMiniPlayerProfile;
	public SidebarFriendInvite		SidebarFriendInvite;
	
	[Header("Canvas")]
	public Canvas 				SidebarCanvas;
	
	[Header("UI Elements")]
	public RectTransform		SidebarLeft;
	public RectTransform		SidebarRight;
	public GameObject			Leaderboard;
	
	/// <summary>
	/// Closed positions are the panels' local positions at Init, and open positions are shifted
	/// inward by SidebarOpenShift. For example, a left panel at x = -1000 opens at x = -490 with
	/// the default width of 510.
	/// </summary>
	private Vector3 			_sidebarLeftClosedPosition;
	public Vector3 				SidebarLeftClosedPosition
	{
		get { return _sidebarLeftClosedPosition; }
		private set { _sidebarLeftClosedPosition = value; }
	}
	private Vector3 			_sidebarLeftOpenPosition;
	public Vector3 				SidebarLeftOpenPosition
	{
		get { return _sidebarLeftOpenPosition; }
		private set { _sidebarLeftOpenPosition = value; }
	}
	
	private Vector3 			_sidebarRightClosedPosition;
	public Vector3 				SidebarRightClosedPosition
	{
		get { return _sidebarRightClosedPosition; }
		private set { _sidebarRightClosedPosition = value; }
	}
	private Vector3 			_sidebarRightOpenPosition;
	public Vector3 				SidebarRightOpenPosition
	{
		get { return _sidebarRightOpenPosition; }
		private set { _sidebarRightOpenPosition = value; }
	}
	
	/// <summary>
	/// True while that side's tween runs. The Open/Close methods set it, and their completion
	/// callbacks clear it. HeaderNaviExecute drops unforced requests that would touch a locked
	/// side.
	/// </summary>
	private bool				_sidebarLeftLocked = false;
	private bool				_sidebarRightLocked = false;
	
	[HideInInspector]
	public bool					DoAutoCloseLeftSidebar = false;
	
	[HideInInspector]
	public static float			SidebarOpenShift;
	
	/// <summary>
	/// Static so other code can read the layout without a reference. Only the four Open/Close
	/// methods change it, and they set it before the tween starts, not when it ends.
	/// </summary>
	private static SidebarOpenStates		_sidebarOpenState;
	public static SidebarOpenStates 		SidebarOpenState
	{
		get { return _sidebarOpenState; }
		private set { _sidebarOpenState = value; }
	}
	
	private const string	INVITE_CONTEXT = "INVITE";
	
	/// <summary>
	/// Content currently shown on each side, which is NONE once that side closes. HeaderNaviExecute
	/// compares each request against these values to decide whether the request is a toggle.
	/// </summary>
	public static SharedContent.Types		ActiveContentLeft;
	public static SharedContent.Types		ActiveContentRight;
	
	void Start()
	{
		// An object tagged UICamera must exist when Start runs, or the GetComponent call fails.
		SidebarCanvas.worldCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
	}
	
	/// <summary>
	/// Handler for OnSharedContentRequest; passes the aliases and the forced flag through
	/// unchanged.
	/// </summary>
	void HandleSharedContentRequest(SharedContent.Types aContentType, List<SharedContent.Types> aContentAliases, bool aForced)
	{
		HeaderNaviExecute(aContentType, aContentAliases, aForced);
	}
	
	/// <summary>
	/// Turns a content request into sidebar open/close requests. Unforced requests are dropped
	/// while the affected side is animating. A request for content that an open side already shows
	/// closes that side instead, with aliases counting as the same content. Forced requests skip
	/// both checks.
	/// </summary>
	void HeaderNaviExecute(SharedContent.Types aContentType, List<SharedContent.Types> aContentAliases = null, bool aForced = false)
	{
		// When both sides are animating, unforced requests are discarded rather than queued.
		if(!aForced && _sidebarLeftLocked && _sidebarRightLocked)
			return;	
		
		if(!aForced && _sidebarLeftLocked && aContentType == SharedContent.Types.ONAIR)
			return;
		
		// Right-side content types are ignored while the right panel animates.
		if(!aForced && _sidebarRightLocked)
		{
			if(aContentType == SharedContent.Types.FRIENDS ||
				aContentType == SharedContent.Types.LEADERBOARDS ||
				aContentType == SharedContent.Types.CITYLEADERBOARD ||
				aContentType == SharedContent.Types.COUNTRYLEADERBOARD ||
				aContentType == SharedContent.Types.WORLDLEADERBOARD ||
				aContentType == SharedContent.Types.PLAYERSATTABLE)
				return;
		}
		
		// NONE closes both panels. Because the switch below has no NONE case, nothing further
		// happens.
		if(aContentType == SharedContent.Types.NONE)
		{
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.CLOSE, SidebarOpenStates.BOTH);
		}
		else if(aContentType == SharedContent.Types.FRIENDS ||
			aContentType == SharedContent.Types.PLAYERSATTABLE ||
			aContentType == SharedContent.Types.LEADERBOARDS ||
			aContentType == SharedContent.Types.CITYLEADERBOARD ||
			aContentType == SharedContent.Types.COUNTRYLEADERBOARD ||
			aContentType == SharedContent.Types.WORLDLEADERBOARD)
		{
			if(!aForced)
			{
				// Toggle check. For example, if ActiveContentRight is CITYLEADERBOARD and a
				// LEADERBOARDS request lists CITYLEADERBOARD among its aliases, the open right
				// panel closes.
				if(ActiveContentRight == aContentType || ( aContentAliases != null && aContentAliases.Contains(ActiveContentRight)	))
				{
					if(SidebarOpenState == SidebarOpenStates.RIGHT || SidebarOpenState == SidebarOpenStates.BOTH)
					{
						UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.CLOSE, SidebarOpenStates.RIGHT);
						return;
					}
				}
			}
			
			// The mini player profile is hidden before the right panel's content changes.
			UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent(false, null);
			
		}
		else if(aContentType == SharedContent.Types.ONAIR &&
			ActiveContentLeft == aContentType)
		{
			// If OnAir is not the active left content, this branch is skipped and the switch below
			// opens it.
			if(!aForced && (SidebarOpenState == SidebarOpenStates.LEFT || SidebarOpenState == SidebarOpenStates.BOTH))
			{
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.CLOSE, SidebarOpenStates.LEFT);
				return;
			}
		}
		
		// Records the new content and opens its side. OpenSidebarLeft/Right return early when the
		// side is already open, so switching content on an open side only updates
		// ActiveContentLeft/Right.
		switch(aContentType)
		{
			case SharedContent.Types.FRIENDS:
				ActiveContentRight = aContentType;
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.RIGHT);
				
				// In 4:3 only one side should be open, so re-requesting the active left
				// content toggles the left panel closed.
				if(MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 &&
					ActiveContentLeft != SharedContent.Types.NONE)
				{
					// The recursive call is unforced and has no aliases, so it reaches the toggle
					// check and closes the left side. If the left side is mid-animation, it
					// returns early and the left side stays open.
					HeaderNaviExecute(ActiveContentLeft);
				}
				break;
				
			case SharedContent.Types.PLAYERSATTABLE:
				ActiveContentRight = aContentType;
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.RIGHT);
				
				if(MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 &&
					ActiveContentLeft != SharedContent.Types.NONE)
				{
					HeaderNaviExecute(ActiveContentLeft);
				}
				break;
				
			case SharedContent.Types.LEADERBOARDS:
				ActiveContentRight = aContentType;
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.RIGHT);
				
				if(MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 && 
					ActiveContentLeft != SharedContent.Types.NONE)
				{
					HeaderNaviExecute(ActiveContentLeft);
				}
				break;
				
			case SharedContent.Types.CITYLEADERBOARD:
				ActiveContentRight = aContentType;
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.RIGHT);
				
				if(MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 &&
					ActiveContentLeft != SharedContent.Types.NONE)
				{
					HeaderNaviExecute(ActiveContentLeft);
				}
				break;
				
			case SharedContent.Types.COUNTRYLEADERBOARD:
				ActiveContentRight = aContentType;
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.RIGHT);
				
				if(MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 &&
					ActiveContentLeft != SharedContent.Types.NONE)
				{
					HeaderNaviExecute(ActiveContentLeft);
				}
				break;
				
			case SharedContent.Types.WORLDLEADERBOARD:
				ActiveContentRight = aContentType;
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.RIGHT);
				
				if(MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 &&
					ActiveContentLeft != SharedContent.Types.NONE)
				{
					HeaderNaviExecute(ActiveContentLeft);
				}
				break;
				
			case SharedContent.Types.ONAIR:
				ActiveContentLeft = aContentType;
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.LEFT);
				
				// Mirror of the right-side cases: opening OnAir in 4:3 closes whatever is on
				// the right by re-requesting it as a toggle.
				if(MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 &&
					ActiveContentRight != SharedContent.Types.NONE)
				{
					// Right-side types return early while the right panel is animating, so in that
					// case the right side stays open.
					HeaderNaviExecute(ActiveContentRight);
				}
				break;
		}
	}
	
	/// <summary>
	/// Routes an open/close request to the per-side methods. BOTH and NONE act on both sides,
	/// closing the right side first.
	/// </summary>
	void HandleSidebarOpenCloseEvent(SidebarOpenActions aAction, SidebarOpenStates aSide)
	{
		if(aSide == SidebarOpenStates.LEFT)
		{
			if(aAction == SidebarOpenActions.OPEN)
			{
				OpenSidebarLeft();
			}
			else
			{
				CloseSidebarLeft();
			}
			
		}
		else if(aSide == SidebarOpenStates.RIGHT)
		{
			if(aAction == SidebarOpenActions.OPEN)
			{
				OpenSidebarRight();
			}
			else
			{
				CloseSidebarRight();
			}
		}
		else
		{
			if(aAction == SidebarOpenActions.OPEN)
			{
				OpenSidebarLeft();
				OpenSidebarRight();
			}
			else
			{
				CloseSidebarRight();
				CloseSidebarLeft();
			}
			
		}
	}
	
	/// <summary>
	/// Converts a desired final layout into per-side requests. These go back through UIEventManager
	/// rather than calling the Open/Close methods directly.
	/// </summary>
	void HandleSidebarOpenCloseStateEvent(SidebarOpenStates aState)
	{
		if(aState == SidebarOpenStates.BOTH)
		{
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.BOTH);
		}
		else if(aState == SidebarOpenStates.LEFT)
		{
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.LEFT);
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.CLOSE, SidebarOpenStates.RIGHT);
		}
		else if(aState == SidebarOpenStates.RIGHT)
		{
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.CLOSE, SidebarOpenStates.LEFT);
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.OPEN, SidebarOpenStates.RIGHT);
		}
		else if(aState == SidebarOpenStates.NONE)
		{
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarOpenActions.CLOSE, SidebarOpenStates.BOTH);
		}
	}
	
	/// <summary>
	/// Opening a side that is already open does nothing.
	/// </summary>
	void OpenSidebarLeft()
	{
		if(SidebarOpenState == SidebarOpenStates.LEFT || SidebarOpenState == SidebarOpenStates.BOTH)
			return;
		
		LockSidebar(true, SidebarOpenStates.LEFT);
		
		// Only NONE or RIGHT reach this point, so the new state is LEFT or BOTH.
		if(SidebarOpenState == SidebarOpenStates.NONE)
		{
			SidebarOpenState = SidebarOpenStates.LEFT;
		}
		else
		{
			SidebarOpenState = SidebarOpenStates.BOTH;
		}
		
		// Changing is fired before the tween with the target state; Changed follows in the
		// completion callback.
		UIEventManager.Instance.FireSidebarOpenCloseChanging(SidebarOpenState);
		
		int id;
		// Stops any tween still moving this panel, such as an unfinished close, before the open
		// tween starts.
		LeanTween.cancel(SidebarLeft.gameObject);
		id = LeanTween.moveLocal(SidebarLeft.gameObject, _sidebarLeftOpenPosition, 0.5f).setEase(LeanTweenType.easeOutQuart).id;
		LeanTween.description(id)?.setOnComplete(OpenSidebarLeftComplete);
		
		// The canvas may have been disabled after both panels closed, so it is re-enabled before
		// the panel becomes visible.
		SidebarCanvas.enabled = true;
		SidebarLeft.gameObject.SetActive(true);
		
		MasterAudio.PlaySoundAndForget(AudioBank.Instance.SideBarIn);
	}
	
	void OpenSidebarLeftComplete()
    {
		SidebarLeft.localPosition = _sidebarLeftOpenPosition;
		
		UIEventManager.Instance.FireSidebarOpenCloseChanged(SidebarOpenState);
		// Unlocking last lets HeaderNaviExecute accept requests for this side again.
		LockSidebar(false, SidebarOpenStates.LEFT);
		
	}
	
	/// <summary>
	/// Closing a side that is already closed does nothing. Otherwise LEFT becomes NONE and BOTH
	/// becomes RIGHT.
	/// </summary>
	void CloseSidebarLeft()
	{
		if(SidebarOpenState == SidebarOpenStates.RIGHT || SidebarOpenState == SidebarOpenStates.NONE)
			return;
		
		LockSidebar(true, SidebarOpenStates.LEFT);
		
		if(SidebarOpenState == SidebarOpenStates.BOTH)
		{
			SidebarOpenState = SidebarOpenStates.RIGHT;
		}
		else
		{
			SidebarOpenState = SidebarOpenStates.NONE;
		}
		
		UIEventManager.Instance.FireSidebarOpenCloseChanging(SidebarOpenState);
		
		int id;
		id = LeanTween.moveLocal(SidebarLeft.gameObject, _sidebarLeftClosedPosition, 0.5f).setEase(LeanTweenType.easeOutQuart).id;
		LeanTween.description(id)?.setOnComplete(CloseSidebarLeftComplete);
		
		// Content is cleared as the slide starts, so a request arriving during the animation sees
		// this side as empty.
		ActiveContentLeft = SharedContent.Types.NONE;
		
		MasterAudio.PlaySoundAndForget(AudioBank.Instance.SideBarOut);
	}
	
	void CloseSidebarLeftComplete()
	{		
		SidebarLeft.localPosition = _sidebarLeftClosedPosition;
		
		// The panel is deactivated only after the slide has finished.
		SidebarLeft.gameObject.SetActive(false);
		
		UIEventManager.Instance.FireSidebarOpenCloseChanged(SidebarOpenState);
		
		// The canvas turns off only when the state says both sides are closed; if the other side
		// opened in the meantime, it stays on.
		if(SidebarOpenState == SidebarOpenStates.NONE)
		{
			SidebarCanvas.enabled = false;
		}
		
		LockSidebar(false, SidebarOpenStates.LEFT);
	}
	
	/// <summary>
	/// Right-side counterpart of OpenSidebarLeft; the right panel opens by moving left by
	/// SidebarOpenShift.
	/// </summary>
	void OpenSidebarRight()
	{
		if(SidebarOpenState == SidebarOpenStates.RIGHT || SidebarOpenState == SidebarOpenStates.BOTH)
			return;
		
		LockSidebar(true, SidebarOpenStates.RIGHT);
		
		if(SidebarOpenState == SidebarOpenStates.NONE)
		{
			SidebarOpenState = SidebarOpenStates.RIGHT;
		}
		else
		{
			SidebarOpenState = SidebarOpenStates.BOTH;
		}
		
		UIEventManager.Instance.FireSidebarOpenCloseChanging(SidebarOpenState);
		
		int id;
		LeanTween.cancel(SidebarRight.gameObject);
		id = LeanTween.moveLocal(SidebarRight.gameObject, _sidebarRightOpenPosition, 0.5f).setEase(LeanTweenType.easeOutQuart).id;
		LeanTween.description(id)?.setOnComplete(OpenSidebarRightComplete);
		
		SidebarCanvas.enabled = true;
		SidebarRight.gameObject.SetActive(true);
		
		MasterAudio.PlaySoundAndForget(AudioBank.Instance.SideBarIn);
	}
	
	void OpenSidebarRightComplete()
    {
		SidebarRight.localPosition = _sidebarRightOpenPosition;
		
		UIEventManager.Instance.FireSidebarOpenCloseChanged(SidebarOpenState);
		LockSidebar(false, SidebarOpenStates.RIGHT);
	}
	
	/// <summary>
	/// Right-side counterpart of CloseSidebarLeft: BOTH becomes LEFT and RIGHT becomes NONE.
	/// </summary>
	void CloseSidebarRight()
	{
		if(SidebarOpenState == SidebarOpenStates.LEFT || SidebarOpenState == SidebarOpenStates.NONE)
			return;
		
		LockSidebar(true, SidebarOpenStates.RIGHT);
		
		if(SidebarOpenState == SidebarOpenStates.BOTH)
		{
			SidebarOpenState = SidebarOpenStates.LEFT;
		}
		else
		{
			SidebarOpenState = SidebarOpenStates.NONE;
		}
		
		UIEventManager.Instance.FireSidebarOpenCloseChanging(SidebarOpenState);
		
		int id;
		id = LeanTween.moveLocal(SidebarRight.gameObject, _sidebarRightClosedPosition, 0.5f).setEase(LeanTweenType.easeOutQuart).id;
		LeanTween.description(id)?.setOnComplete(CloseSidebarRightComplete);
		
		ActiveContentRight = SharedContent.Types.NONE;
		
		MasterAudio.PlaySoundAndForget(AudioBank.Instance.SideBarOut);
	}
	
	void CloseSidebarRightComplete()
	{		
		SidebarRight.localPosition = _sidebarRightClosedPosition;
		
		SidebarRight.gameObject.SetActive(false);
		
		UIEventManager.Instance.FireSidebarOpenCloseChanged(SidebarOpenState);
		
		if(SidebarOpenState == SidebarOpenStates.NONE)
		{
			SidebarCanvas.enabled = false;
		}
		
		LockSidebar(false, SidebarOpenStates.RIGHT);
	}
	
	/// <summary>
	/// BOTH and NONE set the same lock value on both sides.
	/// </summary>
	void LockSidebar(bool aLocked, SidebarOpenStates aSide)
	{
		if(aSide == SidebarOpenStates.LEFT)
		{
			_sidebarLeftLocked = aLocked;
		}
		else if(aSide == SidebarOpenStates.RIGHT)
		{
			_sidebarRightLocked = aLocked;
		}
		else if(aSide == SidebarOpenStates.BOTH || aSide == SidebarOpenStates.NONE)
		{
			_sidebarLeftLocked = _sidebarRightLocked = aLocked;
		}
	}
	
	public void ShowUI()
	{
		
	}
	
	/// <summary>
	/// Only disables the canvas; SidebarOpenState and the panels' positions are left as they are.
	/// </summary>
	public void HideUI()
	{
		SidebarCanvas.enabled = false;
	}
	
	/// <summary>
	/// Chooses default panel content for the current game state and does nothing on phones or
	/// tablets. In the GAME state it fills only the sides that are closed: OnAir on the left, and
	/// on the right Friends when buddy requests are pending, otherwise the country leaderboard.
	/// Outside GAME it requests that both sides close.
	/// </summary>
	public void ConfigureDefaultSidebars()
	{
		if(MasterUIController.Device == MasterUIController.Devices.PHONE ||
			MasterUIController.Device == MasterUIController.Devices.TABLET)
			return;
		
		if(StateEngine.CurrentState == StateEngine.GAME)
		{
			if(SidebarOpenState == SidebarOpenStates.RIGHT || SidebarOpenState == SidebarOpenStates.NONE)
			{
				UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.ONAIR, null);
			}
			
			if(SidebarOpenState == SidebarOpenStates.LEFT || SidebarOpenState == SidebarOpenStates.NONE)
			{
				// Have Friend Requests, show Friends
				if(PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count > 0)
				{
					UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.FRIENDS, null);
				}
				else
				{
					// Show My Country Leaderboard
					UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.COUNTRYLEADERBOARD, null);
				}
			}
		}
		else
		{
			if(SidebarOpenState != SidebarOpenStates.NONE)
			{
				UIEventManager.Instance.RequestSidebarState(SidebarOpenStates.NONE);
			}
		}
	}
	
	/// <summary>
	/// Reapplies the defaults on every state change by raising the default-config event, which Init
	/// wires to ConfigureDefaultSidebars.
	/// </summary>
	public void HandleGameStateChange(string aOldState, string aNewState)
	{
		UIEventManager.Instance.FireSidebarDefaultConfigEvent();
	}
	
	/// <summary>
	/// Must run once before use. It sizes both panels, derives their positions, subscribes the
	/// event handlers, initialises the child components, and finally hides the canvas.
	/// </summary>
	public void Init()
	{
		SELRANEX.Debug.Log("SidebarUIController::Init");
		
		// Both panels are SidebarWidth wide and 1536 units tall.
		SidebarLeft.sizeDelta = SidebarRight.sizeDelta = new Vector2(SidebarWidth, 1536);
		SidebarOpenShift = SidebarWidth;
		
		// Both positions start at the panel's current local position, so the panels must sit in
		// their closed spots before Init. The x shift is applied to the backing field because the
		// property getter returns a Vector3 copy.
		SidebarLeftClosedPosition = SidebarLeftOpenPosition = SidebarLeft.localPosition;
		_sidebarLeftOpenPosition.x += SidebarOpenShift;
		
		SidebarRightClosedPosition = SidebarRightOpenPosition = SidebarRight.localPosition;
		// The right panel opens toward the centre, so its shift is subtracted.
		_sidebarRightOpenPosition.x -= SidebarOpenShift;
		
		SidebarCanvas.enabled = true;
		
		UIEventManager.Instance.OnSharedContentRequest += HandleSharedContentRequest;
		UIEventManager.Instance.OnSidebarOpenCloseRequest += HandleSidebarOpenCloseEvent;
		UIEventManager.Instance.OnSidebarStateRequest += HandleSidebarOpenCloseStateEvent;
		UIEventManager.Instance.OnSidebarDefaultConfigEvent += ConfigureDefaultSidebars;

		SidebarOnAirCarousel.Init();
		SidebarFortuneDetail.Init();
		LeaderboardScrollList.Init();
		LeaderboardContent.Init();
		SidebarMiniPlayerProfile.Init();
		SidebarFriendInvite.Init();
		
		HideUI();
	}
	
	/// <summary>
	/// Unsubscribes the content, open/close and state handlers that Init added.
	/// </summary>
	void OnDestroy()
	{
		UIEventManager.Instance.OnSharedContentRequest -= HandleSharedContentRequest;
		UIEventManager.Instance.OnSidebarOpenCloseRequest -= HandleSidebarOpenCloseEvent;
		UIEventManager.Instance.OnSidebarStateRequest -= HandleSidebarOpenCloseStateEvent;
	}
}
