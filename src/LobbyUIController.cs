/*
 * Controls the lobby screen. Init must run first so that location selection is set up and the
 * canvas is hidden. ShowUI enables the canvas, subscribes to user data changes and requests the
 * player's stats. On the first show in the process, it runs FirstLoadActions once; on later shows
 * it may offer a shop product. FirstLoadActions waits for the launcher, logs start-up, picks at
 * most one dialog by priority and then requests top lists, scores and a bundle preload.
 * HandleUserDataReceivedEvent removes itself after the player's own data arrives, refreshes the
 * location lock graphics and may open the shop for new players.
 */
using IQ;
using IQ.JSON;
using SELRANEX;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LobbyUIController : MonoBehaviour, IPokerUI
{
    /// <summary>
    /// Assigned in Start, so Instance is null until this component's Start has run.
    /// </summary>
    private static LobbyUIController _instance;
    [Header("Init")]
	public LobbyLocationSelection LocationSelection;

	[Header("Locations")]
	public LobbyLocation[] LobbyLocations;

	[Header("Canvases")]
	public Canvas LobbyCanvas;
	public GraphicRaycaster LobbyGraphicRaycaster;

	public static bool WealthiestPlayerInCityDialogShown;

	public static bool interestedOfFirstEvent;
	/// <summary>
	/// Stored as UTC when the first-load sequence ends or when a first-time lobby entry is tracked.
	/// </summary>
	public static System.DateTime lobbyReadyTime;

	public static LobbyUIController Instance
	{
		get { return _instance; }
	}

	void Start()
	{
		_instance = this;
		// Requires a GameObject tagged UICamera that carries a Camera. Without one, FindWithTag
		// returns null and the GetComponent call throws.
		LobbyCanvas.worldCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
	}

	public void ShowUI()
	{
		// This guard keeps repeated calls from subscribing the handler several times and
		// re-running the first-load logic.
		if (LobbyCanvas.enabled)
		{
			return;
		}

		// The handler stays subscribed until data for the player's own id arrives, and then it
		// unsubscribes itself.
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandleUserDataReceivedEvent;
		PokerIQLogic.Instance.CommonController.RequestUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);

		LobbyCanvas.enabled = true;
		LobbyGraphicRaycaster.enabled = true;

		// The flag is static, so the first-load sequence runs once per process, even if this
		// controller is created again.
		if (FirstLoadActionsPending)
		{
			FirstLoadActionsPending = false;
			StartCoroutine(FirstLoadActions());
		}
		else
		{
			// Range(0, 100) returns 0 to 99, so rand < 10 is a 10% chance. Relatively new users
			// are forced to 100 and are never offered the product. The offer also needs a wealth
			// index below 3.
			int rand = UnityEngine.Random.Range(0, 100);

			if (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().IsRelativelyNew)
			{
				rand = 100;
			}

			if (rand < 10)
			{
				int wealthIndex = PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);

				if (wealthIndex < 3)
				{
					PokerBundleManager.BundleIDKeys key = PokerBundleManager.BundleIDKeys.DOLLAR_BUNDLE_XS_MORE_20;
					DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ShopSingleProduct, new ShopSingleProductParameters(key));
				}
			}
		}
	}

	public void HideUI()
	{
		if (!LobbyCanvas.enabled)
		{
			return;
		}

		LobbyCanvas.enabled = false;
		LobbyGraphicRaycaster.enabled = false;
	}

	public static bool FirstLoadActionsPending = true;
	/// <summary>
	/// Order matters: the gift recipients request is sent at once, then the method polls every 0.1
	/// s until the launcher is done. Only after that does it log, choose one dialog in priority
	/// order and fire the list requests. The priority order is friend app link, new player
	/// (nothing), welcome, feature ad, rate game, then random.
	/// </summary>
	IEnumerator FirstLoadActions()
	{
		// The gift bundle must exist, because its id is read with no null check.
		IQ.Bundle _giftBundle = PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.GIFT_DOLLAR_S));
		PokerIQLogic.Instance.IQFront.giftRecipientsController.RequestGiftRecipients(
			PokerIQLogic.Instance.PokerConfigModel.GiftIntervalPlayerCash,
			_giftBundle.id);

		while (!Launcher.LauncherDone)
		{
			yield return new WaitForSeconds(0.1f);
		}

		PokerIQLogic.Instance.IQFront.GetController<IQ.IQLogController>().EventLog(string.Format("Game launched in {0} seconds. Platform is {1}. Version is {2}",
			Time.realtimeSinceStartup,
			Application.platform,
			Application.version));

		// Start time is sent in whole seconds, for example 7.6 s becomes 8.
		PokerIQLogic.Instance.IQFront.logController.ClientStat("starttime", Mathf.RoundToInt(Time.realtimeSinceStartup));

		bool _welcomeDialogAvailable = false;
		bool _newFeatureAdAvailable = false;
		bool _randomDialogsAvailable = true;
		string _newFeatureAdID = "BlackFridayAd2016";
		DialogUIControllerActual.DialogsAvailable _newFeatureAdDialog = DialogUIControllerActual.DialogsAvailable.EmoticonBundleAd;

		int _welcomeDialogSeen = PlayerPrefs.GetInt("WelcomeDialogSeen");
		int _newFeatureAdSeen = PlayerPrefs.GetInt(_newFeatureAdID);

		if (PokerIQLogic.Instance.IQFront.facebookManager.AppLink.ContainsKey("playwithuserid")) // Handle App Links
		{
			string _friendUserID = null;
			int _friendUserIDInt = 0;
			// The link value must be a non-empty integer string. Otherwise nothing happens and no
			// other dialog branch runs.
			if (PokerIQLogic.Instance.IQFront.facebookManager.AppLink.TryGetValue("playwithuserid", out _friendUserID)
				&& !string.IsNullOrEmpty(_friendUserID)
				&& int.TryParse(_friendUserID, out _friendUserIDInt))
            {
                int _friendTableIndex = PokerIQLogic.Instance.PlayerModel.FriendTable(_friendUserIDInt);
                int _friendTableLocation = PokerIQLogic.Instance.PlayerModel.FriendLocation(_friendUserIDInt);

                // Both lookups must give non-negative values before the game scene is loaded and
                // the friend's public table joined by index.
                if (_friendTableIndex >= 0 && _friendTableLocation >= 0)
				{
					// Enum.ToObject maps the integer to the Location member with that value and
					// does not check that such a member exists.
					Location _location = (Location)System.Enum.ToObject(typeof(Location), _friendTableLocation);
					PokerIQLogic.Instance.LobbyController.SetPlayerLocation(_location);
					LoadingUIController.Instance.LoadSceneAndThen(
						SceneDefinitions.GAME,
						typeof(GameUIController),
						PokerIQLogic.Instance.LobbyController.GotoChosenGame,
						_friendTableIndex,
						TablePrivacyLevel.Public);
				}
                else
                {
                    UnityEngine.Debug.LogWarning("Player followed link to join friend's game, but we were unable to find the game. Continuing normally.");
                }
			}
		}
		else if (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().IsRelativelyNew)
		{
			SELRANEX.Debug.Log("Player is relatively new, don't show any lobby dialogs", SELRANEX.Debug.cat.General);
		}
		else if (_welcomeDialogAvailable && _welcomeDialogSeen != 1)
		{
			// The seen flag is saved before the dialog opens, so the welcome appears only once per
			// device.
			PlayerPrefs.SetInt("WelcomeDialogSeen", 1);
			PlayerPrefs.Save();

			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Welcome);
		}
		else if (_newFeatureAdAvailable && _newFeatureAdSeen != 1)
		{
			DialogManager.ShowDialog(_newFeatureAdDialog);
		}
		else if (MasterUIController.Device != MasterUIController.Devices.WEBGL && 
				PlayerPrefs.GetInt("GameRated", 0) == 0 && 
				PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id).handsplayed >= RateGameDialog.RATE_GAME_HAND_LIMIT)
		{
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.RateGame);
		}
		else if (_randomDialogsAvailable)
		{
			// A value from 0 to 99 that chooses among the random dialogs below.
			int _dialogIndex = UnityEngine.Random.Range(0, 100);

            bool _lessThanFlush = false;
            bool _highestRankInWorldScores = false;
            bool _lessThanThreePlayer = false;
            // Do not Show scores and scores related dialogs random
            if (PokerIQLogic.Instance.IQFront.scoreModel != null)
            {
                _lessThanFlush = true;
                for (int i = 0; i < PokerIQLogic.Instance.IQFront.scoreModel.GetWorldScores(3, true).Count; i++)
                {
                    if (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id == PokerIQLogic.Instance.IQFront.scoreModel.GetWorldScores(3, true)[i].id)
                    {
                        _highestRankInWorldScores = true;
                    }
                }
                
                if(PokerIQLogic.Instance.IQFront.scoreModel.GetWorldScores(3, true).Count < 3)
                {
                    _lessThanThreePlayer = false;
                }
                
            }
			// All three flags are cleared here whatever the score model holds, so the
			// !_lessThanFlush branch is the one taken.
			_lessThanFlush = _highestRankInWorldScores = _lessThanThreePlayer = false;  //for now none of the scores are showing

			if (!_lessThanFlush)
			{
				// For example, an index of 0 to 49 (50%) opens Send Gifts. An index of 50 to 99
				// opens Invite Friends only on WebGL with the user_friends permission; otherwise
				// nothing opens. Neither opens while the NewLocation dialog is current.
				if (_dialogIndex < 50)
				{
					SocialMenuParameters _parameters = new SocialMenuParameters();
					_parameters.SubMenu = SocialMenuDialog.SubMenu.SendGifts;
					if (DialogManager.CurrentDialogType != DialogUIControllerActual.DialogsAvailable.NewLocation)
					{
						DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.SocialMenu, _parameters);
					}
				}
                else if (MasterUIController.Device == MasterUIController.Devices.WEBGL && PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains("user_friends"))
				{
					SocialMenuParameters _parameters = new SocialMenuParameters();
					_parameters.SubMenu = SocialMenuDialog.SubMenu.InviteFriends;
					if (DialogManager.CurrentDialogType != DialogUIControllerActual.DialogsAvailable.NewLocation)
					{
						DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.SocialMenu, _parameters);
					}
				}
			}
			else if (_highestRankInWorldScores || !_lessThanThreePlayer)
			{
				if (PokerIQLogic.Instance.IQFront.scoreModel.getWorldScoresListLength() >= 3 && _dialogIndex < 66)
				{
					DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Top3, null);
				}
			}
			else if (_lessThanThreePlayer)
			{
				if (_dialogIndex < 75)
				{
					DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Top3, null);
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("LobbyUIController::FirstLoadActions: There is a logic error in app load content ");
			}
		}

		// These requests run whichever dialog branch was taken, including the friend-join scene
		// load.
		PokerIQLogic.Instance.CommonController.TopListRequest();

		PokerIQLogic.Instance.IQFront.scoresController.RequestScores(false, IQ.JSON.IQScoresRequest.ScoreType.All, 50);

        // Run as a separate coroutine so that finishing FirstLoadActions and setting
        // lobbyReadyTime do not wait for the bundle.
        StartCoroutine(PreloadAssetBundles());

		lobbyReadyTime = System.DateTime.UtcNow;
	}

	IEnumerator PreloadAssetBundles()
	{

		// The callback only logs; the loaded object is not kept here.
		yield return FortunePictureCache.Instance.LoadAsset<GameObject>("BrightSide", (obj) =>
		{
			SELRANEX.Debug.Log("Fortune Asset Bundle is ready", SELRANEX.Debug.cat.Default);
		});
	}

	private void RandomShopSingleProductDialog()
	{
		// A 50/50 split between the two bundles using a float roll from 0 to 100.
		if (UnityEngine.Random.Range(0f, 100f) < 50f)
		{
			SELRANEX.Debug.Log("Showing single shop dialog for DOLLAR_BUNDLE_XXXS (Wad of Money)", SELRANEX.Debug.cat.General);
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ShopSingleProduct, new ShopSingleProductParameters(PokerBundleManager.BundleIDKeys.DOLLAR_BUNDLE_XXXS_2));
		}
		else
		{
			SELRANEX.Debug.Log("Showing single shop dialog for DOLLAR_BUNDLE_XS (Self-Made Millionaire)", SELRANEX.Debug.cat.General);
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ShopSingleProduct, new ShopSingleProductParameters(PokerBundleManager.BundleIDKeys.DOLLAR_BUNDLE_XS));
		}
	}

	public void Init()
	{
		LocationSelection.Init();
		// HideUI returns early if the canvas is already disabled.
		HideUI();
	}

    /// <summary>
    /// Static, so it can run before any controller exists. It sends the analytics event, sets
    /// interestedOfFirstEvent and stamps lobbyReadyTime.
    /// </summary>
    public static void userEnteringLobbyFirstTimeEver()
    {
		SELRANEX.Debug.Log("FirstTimeLobbyUser: Tracking first time user", SELRANEX.Debug.cat.Quest);
        SELRANEXAnalytics.SendEventAll("FirstTimeLobbyUser_Enter");
		interestedOfFirstEvent = true;
		lobbyReadyTime = System.DateTime.UtcNow;
	}

	void HandleUserDataReceivedEvent(int aUserID)
	{
		// Changes to other users are ignored, and the handler stays subscribed until the player's
		// own data arrives.
		if(aUserID != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
		{ return; }

		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandleUserDataReceivedEvent;

		foreach(LobbyLocation _l in LobbyLocations)
		{
			_l.UpdateLockedGraphics();
		}

		int _handsPlayed = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id).handsplayed;

		// Only relatively new players who have played at least one hand.
		if (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().IsRelativelyNew && _handsPlayed > 0)
		{
			FreeProduct _fp = null;

			// If several FreeChips products exist, the last one in the list is kept.
			for (int _j=0; _j<PokerIQLogic.Instance.FortuneModel.FreeProducts.Count; _j++)
			{
				if (PokerIQLogic.Instance.FortuneModel.FreeProducts[_j].Type == FreeProduct.FreeProductTypes.FreeChips)
				{
					_fp = PokerIQLogic.Instance.FortuneModel.FreeProducts[_j];
				}
			}

			if (_fp != null)
			{
				// Compares against local DateTime.Now ticks, so the shop opens once the spawn time
				// has been reached.
				if (_fp.NextSpawnTimeStamp <= System.DateTime.Now.Ticks)
				{
					DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop);
				}
			}
		}
	}

	public void ShowGuideArrowOnLasVegas()
	{
		int _handsPlayed = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id).handsplayed;

		foreach (LobbyLocation _location in LobbyLocations)
		{
			// The arrow appears only for a player with zero hands played, on each location whose
			// Location is LasVegas.
			if (_location.Location == Location.LasVegas && _handsPlayed == 0)
			{
				PointerArrowManager.Instance.Show(_location.transform, PointerArrowManager.ArrowPosition.UpperLeft, "Go to play!");
			}
		}
	}
}
