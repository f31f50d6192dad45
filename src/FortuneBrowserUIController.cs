/*
 * Slides a player's fortune panel in from the right edge of the screen and back out, keeping its
 * edges clear of open sidebars. An open event for a player fills the header, requests that
 * player's stats and shows a spinner. When the stats arrive the fortunes content is filled; on the
 * very first open only, the panel then slides in a second later, while later opens slide in at
 * once. Both edges are tweened through cached offset vectors, the open state is static, and
 * sidebar changes either retarget the edges or close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FortuneBrowserUIController : MonoBehaviour, IPokerUI
{
	public enum FortuneBrowserOpenStates
	{
		OPEN,
		CLOSED
	}

	/// <summary>
	/// Static, so the open state is shared by every instance and outlives any one of them; it
	/// starts CLOSED.
	/// </summary>
	private static FortuneBrowserOpenStates _fortuneBrowserOpenState = FortuneBrowserOpenStates.CLOSED;
	public static FortuneBrowserOpenStates FortuneBrowserOpenState
	{
		get
		{
			return _fortuneBrowserOpenState;
		}
	}

	[Header("Debug")]
	public Camera				DebugTestCamera;

	[Header("References")]
	public Canvas				FortuneBrowserCanvas;
	public RectTransform		VisibleContent;
	public FortuneBrowserFortunesContent	FortunesContent;
	public Sprite				DefaultAvatar;

	[Header("UI Elements")]
	public Image				PlayerAvatar;
	public WealthStatusFrame	AvatarFrame;
	public Image				PlayerFlag;
	public Text					PlayerName;

	[Header("Loading Indicator")]
	public GameObject			LoadingIndicator;
	public RectTransform		LoadingThrobber;
	
	[Header("Timeout Error")]
	public GameObject			TimeoutError;

	[Header("User Error")]
	public GameObject			UserError;
	
	private RectTransform		_screenRT;
	private SidebarUIController.SidebarOpenStates 	_previousSidebarOpenState;
	private SidebarUIController.SidebarOpenStates 	_sidebarOpenState;
	private IQ.Player			_selectedPlayer;

	/// <summary>
	/// Only the x of these is changed; they hold the current offsetMin and offsetMax so each tween
	/// starts where the last one left the edges.
	/// </summary>
	private Vector2		_profileBottomLeftCorner	= new Vector2(0f, 0f);
	private Vector2		_profileTopRightCorner		= new Vector2(0f, 1f);

	/// <summary>
	/// True until the first stats answer arrives; until then opening waits for the data before
	/// sliding in.
	/// </summary>
	private bool			_firstLoad					= true;

	
	private void Start()
	{
		Init();
	}
	
	
	public void CloseClicked()
	{
		UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserOpenStates.CLOSED, null);
	}
	
	
	public void ShowUI ()
	{
		// When already open, the edges are snapped without a tween to leave room for the left
		// sidebar (LEFT, BOTH) and the right sidebar (RIGHT, BOTH).
		if (_fortuneBrowserOpenState == FortuneBrowserOpenStates.OPEN)
		{
			_profileBottomLeftCorner.x	= 0f;
			_profileTopRightCorner.x	= 0f;
			
			if (_sidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT || _sidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
			{
				_profileBottomLeftCorner.x	= SidebarUIController.SidebarOpenShift;
			}
			
			if (_sidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT || _sidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
			{
				_profileTopRightCorner.x	= SidebarUIController.SidebarOpenShift * -1;
			}
			
			VisibleContent.offsetMin = _profileBottomLeftCorner;
			VisibleContent.offsetMax = _profileTopRightCorner;
		}
		else
		{
			// With both sidebars open one is asked to close: the right one when the state before
			// was RIGHT, otherwise the left one.
			if (_sidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
			{
				if (_previousSidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT)
				{
					UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.RIGHT);
				}
				else 
				{
					UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT);
				}
			}
			
			// Destinations use the sidebar state as it stands here; e.g. with only RIGHT open the
			// left edge goes to 0 and the right edge to -SidebarOpenShift.
			float tempLeftEdgeDestination	= 0f;
			float tempRightEdgeDestination	= 0f;
			
			if (_sidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT)
			{
				tempLeftEdgeDestination = SidebarUIController.SidebarOpenShift;
			}
			else if (_sidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT)
			{
				tempRightEdgeDestination = SidebarUIController.SidebarOpenShift * -1;
			}
			else if (_sidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
			{
				tempLeftEdgeDestination	= SidebarUIController.SidebarOpenShift;
				tempRightEdgeDestination = SidebarUIController.SidebarOpenShift * -1;
			}
			
			// The canvas is activated before the 1 s tweens start; they move each edge from its
			// cached position, which is off-screen after HideUI, to its destination.
			_fortuneBrowserOpenState 			= FortuneBrowserOpenStates.OPEN;
			FortuneBrowserCanvas.gameObject.SetActive(true);
			LeanTween.cancel(FortuneBrowserCanvas.gameObject);
			LeanTween.value(FortuneBrowserCanvas.gameObject, MoveBrowserLeftEdge, _profileBottomLeftCorner.x, tempLeftEdgeDestination, 1).setEase(LeanTweenType.easeOutQuint);
			LeanTween.value(FortuneBrowserCanvas.gameObject, MoveBrowserRightEdge, _profileTopRightCorner.x, tempRightEdgeDestination, 1).setEase(LeanTweenType.easeOutQuint);
		}
	}
	
	
	public void HideUI ()
	{
		if (_fortuneBrowserOpenState == FortuneBrowserOpenStates.CLOSED)
		{
			// When already closed, both edges jump to the screen width, which puts the content
			// fully past the right edge.
			_profileBottomLeftCorner.x	= _profileTopRightCorner.x	= _screenRT.rect.width;
			VisibleContent.offsetMin = _profileBottomLeftCorner;
			VisibleContent.offsetMax = _profileTopRightCorner;
		}
		else 
		{
			_fortuneBrowserOpenState = FortuneBrowserOpenStates.CLOSED;
			LeanTween.cancel(FortuneBrowserCanvas.gameObject);
			LeanTween.value(FortuneBrowserCanvas.gameObject, MoveBrowserLeftEdge, _profileBottomLeftCorner.x, _screenRT.rect.width, 1).setEase(LeanTweenType.easeOutQuint);
			// Only the right-edge tween gets the completion callback, so the booths are released
			// and the canvas deactivated once the slide-out ends.
			int	id = LeanTween.value(FortuneBrowserCanvas.gameObject, MoveBrowserRightEdge, _profileTopRightCorner.x, _screenRT.rect.width, 1).setEase(LeanTweenType.easeOutQuint).id;
			LTDescr descr			= LeanTween.description(id);
			
			if (descr != null)
			{
				descr.setOnComplete(HideUICleanUp);
			}
		}
	}
	
	
	private void HandleOnFortuneBrowserOpenStateChanged( FortuneBrowserOpenStates aFortuneBrowserOpenState, IQ.Player aPlayer )
	{
		// A close request closes the panel, and so does an open request for the player already
		// shown in the same state, so opening the same player twice toggles it.
		if (aFortuneBrowserOpenState == FortuneBrowserOpenStates.CLOSED ||
			(aFortuneBrowserOpenState == _fortuneBrowserOpenState && aPlayer == _selectedPlayer))
		{
			FortunesContent.HandleBrowserClosed();
			
			HideUI();
		}
		else if (aFortuneBrowserOpenState == FortuneBrowserOpenStates.OPEN && aPlayer != null)
		{
			// In 4:3 there is no room for a sidebar beside the browser, so all sidebars are
			// closed first.
			if ( MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3
				&& SidebarUIController.SidebarOpenState != SidebarUIController.SidebarOpenStates.NONE)
			{
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.BOTH);
			}
			
			_selectedPlayer = aPlayer;

			// The default avatar is set before the profile picture load starts for the new player.
			this.PlayerAvatar.sprite = this.DefaultAvatar;
			ProfilePictureCache.Instance.LoadProfilePictureToImage(aPlayer, this.PlayerAvatar, null, false);
			AvatarFrame.InitWithWealth( aPlayer.Score );
			
			PlayerName.text			 = aPlayer.firstName.ToUpper();
			
			if (!string.IsNullOrEmpty(aPlayer.countryid))
			{
				PlayerFlag.sprite	= FlagSpriteReference.GetSprite(aPlayer.countryid);
			}
			
			// Subscribed before the request is made; the handler unsubscribes once it sees this
			// player's id.
			PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandleUserDataReceivedEvent;
			PokerIQLogic.Instance.CommonController.RequestUserStats(aPlayer.id);
			
			// After the first load the panel slides in right away; the first time it waits for
			// HandleUserDataReceivedEvent.
			if (!_firstLoad)
			{
				ShowUI ();
			}
			
			TimeoutError.SetActive(false);
			UserError.SetActive(false);
			LoadingIndicator.SetActive(true);
			LeanTween.cancel(LoadingThrobber.gameObject);
			// -2160 degrees over 15 s is six full turns of the spinner.
			LeanTween.rotate(LoadingThrobber, -2160, 15);
		}
	}


	private void HandleUserDataReceivedEvent ( int aUserID )
	{
		// Answers for other users are ignored and keep the subscription.
		if (aUserID != _selectedPlayer.id)
		{
			return;
		}
		
		LoadingIndicator.SetActive(false);
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandleUserDataReceivedEvent;
		
		
		// Missing stats show the user error; on the first load the panel is shown at once so the
		// error is visible.
		if (PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(aUserID) == null)
		{
			Debug.LogWarning("PlayerProfileUIController::HandleUserDataReceivedEvent: GetAnyUserStats returned null");
			UserError.SetActive(true);
			
			if (_firstLoad)
			{
				_firstLoad = false;
				ShowUI ();
			}
			
			return;
		}
		
		FortunesContent.Init( _selectedPlayer );
		
		// On the first load the slide-in waits one more second through DelayedShowUI.
		if (_firstLoad)
		{
			_firstLoad = false;
			StartCoroutine(DelayedShowUI());
		}
	}


	private void HandleOnSidebarOpenStateChanged ( SidebarUIController.SidebarOpenStates aSidebarOpenState )
	{
		// The previous state is kept because ShowUI and the BOTH case below use it to choose which
		// sidebar to close; while the browser is closed, only these states are recorded.
		_previousSidebarOpenState 	= _sidebarOpenState;
		_sidebarOpenState 			= aSidebarOpenState;
		
		if (_fortuneBrowserOpenState == FortuneBrowserOpenStates.CLOSED)
		{
			return;
		}

		LeanTween.cancel(VisibleContent.gameObject);

		// A left sidebar always closes the browser; a right sidebar or both sidebars close it too
		// in 4:3.
		if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT)
		{
			UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserOpenStates.CLOSED, null);
			return;
		}
		else if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT)
		{
			if ( MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3)
			{
				UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserOpenStates.CLOSED, null);
				return;
			}
			else
			{
				// Right sidebar in 16:9: left edge back to 0, right edge pulled in by the
				// sidebar width.
				LeanTween.value(VisibleContent.gameObject, MoveBrowserLeftEdge, _profileBottomLeftCorner.x, 0, 0.5f).setEase(LeanTweenType.easeOutQuint);
				LeanTween.value(VisibleContent.gameObject, MoveBrowserRightEdge, _profileTopRightCorner.x, (SidebarUIController.SidebarOpenShift * -1), 0.5f).setEase(LeanTweenType.easeOutQuint);
			}
		}
		else if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
		{
			if ( MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3)
			{
				UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserOpenStates.CLOSED, null);
				return;
			}

			// Same rule as in ShowUI: close the right sidebar when the previous state was RIGHT,
			// otherwise the left one.
			if (_previousSidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT)
			{
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.RIGHT);
			}
			else 
			{
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT);
			}
		}
		else if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.NONE)
		{
			// With no sidebar, both edges return to offset 0 over 0.5 s.
			LeanTween.value(VisibleContent.gameObject, MoveBrowserLeftEdge, _profileBottomLeftCorner.x, 0, 0.5f).setEase(LeanTweenType.easeOutQuint);
			LeanTween.value(VisibleContent.gameObject, MoveBrowserRightEdge, _profileTopRightCorner.x, 0, 0.5f).setEase(LeanTweenType.easeOutQuint);
		}
	}
	
	
	public void RefreshPlayerStats()
	{
		// Needs a player to have been opened first, since it reads _selectedPlayer's id; the
		// answer goes through the same handler, which fills the fortunes again.
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandleUserDataReceivedEvent;
		PokerIQLogic.Instance.CommonController.RequestUserStats(_selectedPlayer.id);
	}
	
	
	private void HideUICleanUp()
	{
		// Frees the viewer booths held under the "FortuneBrowser" request id before the canvas is
		// switched off.
		FortuneViewer.Instance.ReleaseRequests("FortuneBrowser");
		FortuneBrowserCanvas.gameObject.SetActive(false);
	}
	
	
	private void MoveBrowserLeftEdge ( float aCoordinateX )
	{
		_profileBottomLeftCorner.x = aCoordinateX;
		VisibleContent.offsetMin = _profileBottomLeftCorner;
	}
	
	
	private void MoveBrowserRightEdge ( float aCoordinateX )
	{
		_profileTopRightCorner.x = aCoordinateX;
		VisibleContent.offsetMax = _profileTopRightCorner;
	}
	
	
	private IEnumerator DelayedShowUI ()
	{
		yield return new WaitForSeconds(1);
		ShowUI ();
	}




	/// <summary>
	/// Called from Start: the canvas renders through the camera tagged UICamera, its RectTransform
	/// is cached for the screen width that HideUI uses, and both events are subscribed.
	/// </summary>
	public void Init ()
	{
		SELRANEX.Debug.Log("FortuneBrowserUIController::Init", SELRANEX.Debug.cat.UI);
		FortuneBrowserCanvas.worldCamera 	= GameObject.FindWithTag("UICamera").GetComponent<Camera>();

		if (DebugTestCamera.gameObject != null)
		{
			Destroy(DebugTestCamera.gameObject);
		}

		_screenRT							= FortuneBrowserCanvas.GetComponent<RectTransform>();
		UIEventManager.Instance.OnSidebarOpenCloseChanging += HandleOnSidebarOpenStateChanged;
		UIEventManager.Instance.OnFortuneBrowserOpenCloseEvent += HandleOnFortuneBrowserOpenStateChanged;
		FortuneBrowserCanvas.gameObject.SetActive(false);
		// When the open state is CLOSED, HideUI snaps the content off-screen instead of tweening.
		_sidebarOpenState 					= SidebarUIController.SidebarOpenState;
		
		HideUI ();
	}


	private void OnDestroy()
	{
		UIEventManager.Instance.OnSidebarOpenCloseChanging -= HandleOnSidebarOpenStateChanged;
		UIEventManager.Instance.OnFortuneBrowserOpenCloseEvent -= HandleOnFortuneBrowserOpenStateChanged;
	}
}
