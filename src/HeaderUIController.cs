/*
 * Runs the header bar: it sets up the navigation buttons and the size of the navigation areas,
 * shows the title image for the player's location, and turns taps on that title into content
 * requests or a debug toggle. Init subscribes to the game model's init-ready event, and OnDestroy
 * unsubscribes. The title sprite changes only when that event fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELRANEX;

public class HeaderUIController : MonoBehaviour
{
	// Game Objects Section
	[Header("Init")]
	public HeaderNaviButton HeaderNaviOnAir;
	public HeaderNaviButton HeaderNaviFriends;
	public HeaderNaviButton HeaderNaviLeaderboards;
	public MiniPlayerInfo MiniPlayerInfo;
	public FriendRequestNotification FriendRequestNotification;
	public HeaderUIAnimator HeaderAnimator;

	// Cached Components Section
	[Header("Canvas")]
	public Canvas HeaderCanvas;

	// UI Elements Section
	[Header("UI Elements")]
	public Image LocationTitle;
	public RectTransform NavigationLeft;
	public RectTransform NavigationRight;

	// References Section
	[Header("References")]
	public Sprite LondonTitle;
	public Sprite LasVegasTitle;
	public Sprite MacauTitle;
	public Sprite MonteCarloTitle;
	public Sprite OzTitle;

	// Private Variables
	private long _debugLoggingTriggerCooldownTS = 0;
	private int _debugLoggingCount = 0;
	private long _debugLoggingTriggerCooldownSeconds = 1;
	private int _debugLoggingTrigger = 5;
	
	// Methods
	private void Start()
	{
		HeaderCanvas.worldCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
	}

	public void LocationTitleClicked()
	{
		DebugLoggingClicked();

		// While the sidebar or fortune browser is open, a tap closes the browser and clears shared
		// content instead of opening views.
		if ( (SidebarUIController.SidebarOpenState != SidebarUIController.SidebarOpenStates.NONE) ||
			 (FortuneBrowserUIController.FortuneBrowserOpenState != FortuneBrowserUIController.FortuneBrowserOpenStates.CLOSED) )
		{
			UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserUIController.FortuneBrowserOpenStates.CLOSED, null);
			UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.NONE);
		}
		else
		{
			if (MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A16_9)
			{
				UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.ONAIR);
			}
			else
			{
				// Without 16:9 both views are requested; 16:9 requests only
				// the live view.
				UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.ONAIR);
				UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.LEADERBOARDS);
			}
		}
	}

	private void HandleGameInitReadyEvent()
	{
		switch ((Location)PokerIQLogic.Instance.GameModel.PlayerLocation)
			{
			case Location.LasVegas: LocationTitle.sprite = LasVegasTitle; break;
			case Location.Macau: LocationTitle.sprite = MacauTitle; break;
			case Location.MonteCarlo: LocationTitle.sprite = MonteCarloTitle; break;
			case Location.London: LocationTitle.sprite = LondonTitle; break;
			case Location.Oz: LocationTitle.sprite = OzTitle; break;
			// Any other location keeps the sprite already set.
			default: break;
		}
	}

	void DebugLoggingClicked ()
	{
		if (System.DateTime.Now.Ticks > _debugLoggingTriggerCooldownTS)
		{
			_debugLoggingCount = 0;
			// A tick is 100 ns, so seconds*10*1000*1000 gives ticks: 1 second is 10,000,000 ticks.
			// Later taps in the same burst do not extend the window.
			_debugLoggingTriggerCooldownTS = System.DateTime.Now.Ticks + _debugLoggingTriggerCooldownSeconds*10*1000*1000;
		}

		_debugLoggingCount++;

		// With a trigger of 5, five taps within one second of the burst's first tap flip the debug
		// flag. The count then restarts, so five more taps are needed to flip it back.
		if (_debugLoggingCount >= _debugLoggingTrigger)
		{
			_debugLoggingCount = 0;
			PokerConfig.SetDebug(!PokerConfig.GetDebug());
			// SRDebug is initialised before its trigger flag is set from the new debug state.
			SRDebug.Init();
			SRDebug.Instance.IsTriggerEnabled = PokerConfig.GetDebug();
		}
	}

	public void Init()
	{
		SELRANEX.Debug.Log("HeaderUIController::Init");
		PokerIQLogic.Instance.GameModel.GameInitReadyEvent += HandleGameInitReadyEvent;

		Vector2 res = Vector2.zero;

		// On a phone, NavigationLeft keeps its own size and the right side copies it. On other
		// devices, both sides get the sidebar width plus 40 by 100; a 300-wide sidebar gives
		// 340x100.
		if (MasterUIController.Device == MasterUIController.Devices.PHONE)
		{
			if (NavigationLeft != null)
			{
				res = NavigationLeft.sizeDelta;
			}
		}
		else
		{
			res = new Vector2(SidebarUIController.SidebarWidth + 40, 100);
		}

		if (NavigationLeft != null)
		{
			NavigationLeft.sizeDelta = res;
		}

		if (NavigationRight != null)
		{
			NavigationRight.sizeDelta = res;
		}

		if (HeaderNaviOnAir != null)
		{
			HeaderNaviOnAir.Init();
		}

		if (HeaderNaviFriends != null)
		{
			HeaderNaviFriends.Init();
		}
		
		if (HeaderNaviLeaderboards != null)
		{
			HeaderNaviLeaderboards.Init();
		}

		if (MiniPlayerInfo != null)
		{
			MiniPlayerInfo.Init();
		}

		if (FriendRequestNotification != null)
		{
			FriendRequestNotification.Init();
		}

		if (HeaderAnimator != null)
		{
			HeaderAnimator.Init();
		}
	}

	void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so this is harmless even if Init
		// was never called.
		PokerIQLogic.Instance.GameModel.GameInitReadyEvent -= HandleGameInitReadyEvent;
	}
}
