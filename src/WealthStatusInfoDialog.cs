/*
 * Shows the wealth statuses as a row of tabs, split into two pages (status offset 0 or 7) when
 * there are more than nine statuses. Init reads the player's wealth and star index from their
 * score, places the progress marker, and either takes cached user stats or subscribes to
 * AnyUserChangedEvent and requests them. It then chooses the status to show (intro, an override,
 * or the player's own) and calls PopulateWealthInfo and UpdateNavigation. PopulateWealthInfo fills
 * the score-based parts at once and stores _pendingWealthIndex, while PopulateWealthInfoLate fills
 * the achieved and mastered parts once _playerStats exists. Share and print act on the status last
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class WealthStatusInfoDialog : AbstractPokerDialog
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("Settings")]
	public float ProgressPadding;

	[Header("UI Elements")]
	public WealthStatusBackground WealthBackground;

	public WealthStatusRibbon WealthRibbon;

	public WealthStatusFrame WealthFrame;

	public WealthStatusFrameContent WealthFrameContent;

	public WealthStatusTitle WealthTitle;

	public Text WealthDescription;

	public Button ShareButton;

	public Button PrintButton;

	public Text WealthRequired;

	public Text AchievedReward;

	public GameObject AchievedRibbon;

	public GameObject MasteredRibbon;

	public Image Avatar;

	public WealthStatusFrame AvatarFrame;

	public RectTransform PlayerProgress;

	public HorizontalLayoutGroup TabContainer;

	public Button NextWealthStatusButton;

	public Button PreviousWealthStatusButton;

	[Header("References")]
	public WealthStatusRibbonList RibbonList;

	/// <summary>
	/// Status to open on, or -1 for none; Init sets it from WealthStatusInfoParameters, clamped to
	/// -1..Count-1.
	/// </summary>
	private int _wealthStatusIndexOverride = -1;

	/// <summary>
	/// The player's wealth index from their score, taken once in Init and not refreshed while the
	/// dialog is open; it drives tab dimming, page choice and the progress marker.
	/// </summary>
	private int _playerWealthIndexAtStart;

	private int _playerStarIndexAtStart;

	/// <summary>
	/// Page-relative index of the selected tab, -1 when none. ShareButtonClicked adds
	/// _wealthStatusOffset to it to get the status index.
	/// </summary>
	private int _previousTab = -1;

	/// <summary>
	/// Width of one tab plus the container spacing, set in Init and used as the step when placing
	/// PlayerProgress.
	/// </summary>
	private float _tabWidth;

	/// <summary>
	/// Set by PopulateWealthInfoLate; picks the share prefix and analytics action in
	/// ShareButtonClicked.
	/// </summary>
	private bool _previousTabMastered;

	/// <summary>
	/// Status index of the first tab on the current page, 0 or 7; tab i shows status i +
	/// _wealthStatusOffset.
	/// </summary>
	private int _wealthStatusOffset;

	public List<WealthStatusInfoTab> Tabs = new List<WealthStatusInfoTab>();

	/// <summary>
	/// Null until the player's stats are known; while null, PopulateWealthInfoLate is not run.
	/// </summary>
	private AServAnyUserStatsResponse.Stats _playerStats;

	/// <summary>
	/// Status index last passed to PopulateWealthInfo, read by PopulateWealthInfoLate when stats
	/// arrive later and by PrintClicked.
	/// </summary>
	private int _pendingWealthIndex;

	private List<string> _wealthStatusLifestyles = new List<string>(new string[16]
	{
		"Play to win CASH and FORTUNES to achieve a WEALTH STATUS that will get you noticed - and rewarded! MASTER your skills by earning all five stars of a Wealth Status.",
		"You’re not here to be average, you’re here to get rich and famous! Hungry for wealth, your journey has now begun.",
		"You started small but have reached impressive wealth in a short time. Why stop now? You’re just getting started.",
		"You have been accepted into the Millionaires Club! Finally, your dreams are about to come true.",
		"Your strategic eye and creative mind have made you \"the Da Vinci of Poker\".",
		"World-renowned and talented, you find every door always open to a person your class.",
		"Your skill to read people and anticipate possible outcomes is world famous.",
		"The lifestyle you have justly earned has everyone dreaming of being you.",
		"Your endeavors stand above your competitors while you stand on a mountain of cash.",
		"You can read the financial markets like a road map. Every turn brings you more wealth.",
		"Your iron will moves mountains and sets the example for market leaders around the world.",
		"Your collection of riches is the envy of all and your status well deserved.",
		"Finance, the stock market... it's all just a game for you. And you are winning.",
		"Victory after victory, you have ended on top where life is sweet and success a bliss.",
		"Only few can boast a greater success than you. Wealth is what defines you and you have it in abundance.",
		"Pools of champagne, all you could ever wish, is yours. The world is your oyster."
	});

	public override DialogUIControllerActual.DialogsAvailable DialogType => DialogUIControllerActual.DialogsAvailable.WealthStatusInfo;

	/// <summary>
	/// The tab index is page-relative, so the status shown is tab plus offset; with offset 7, tab 2
	/// shows status 9.
	/// </summary>
	public void WealthTabClicked(int aTabIndex)
	{
		UpdateNavigation(aTabIndex);
		PopulateWealthInfo(aTabIndex + _wealthStatusOffset);
	}

	/// <summary>
	/// Moves to the second page and shows the player's own status if it lies there, otherwise tab
	/// 1; with a player index of 9 that is tab 2.
	/// </summary>
	public void NextWealthStatuses()
	{
		_wealthStatusOffset = 7;
		if (_previousTab >= 0 && _previousTab < Tabs.Count)
		{
			Tabs[_previousTab].SelectTab(aSelected: false);
		}
		// Clearing the selection keeps UpdateNavigation's same-tab check from skipping the redraw
		// when the new page selects the same tab position.
		_previousTab = -1;
		if (_playerWealthIndexAtStart >= 7)
		{
			WealthTabClicked(_playerWealthIndexAtStart - _wealthStatusOffset);
		}
		else
		{
			WealthTabClicked(1);
		}
	}

	/// <summary>
	/// Moves to the first page and shows the player's own status if it lies there, otherwise tab 0.
	/// </summary>
	public void PreviousWealthStatuses()
	{
		_wealthStatusOffset = 0;
		if (_previousTab >= 0 && _previousTab < Tabs.Count)
		{
			Tabs[_previousTab].SelectTab(aSelected: false);
		}
		_previousTab = -1;
		if (_playerWealthIndexAtStart < 7)
		{
			WealthTabClicked(_playerWealthIndexAtStart);
		}
		else
		{
			WealthTabClicked(0);
		}
	}

	/// <summary>
	/// Without publish permission this starts a login asking for it and returns; the login callback
	/// calls this method again only if the permission was then granted.
	/// </summary>
	public void ShareButtonClicked()
	{
		if (!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions)))
		{
			PokerIQLogic.Instance.IQFront.facebookManager.LogInWithPublishPermissions(delegate
			{
				if (PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions)))
				{
					ShareButtonClicked();
				}
			}, new string[] { PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions) });
			return;
		}
		// The share context is NEWSTATUS_ or MASTERSTATUS_ followed by the uppercased status name
		// with non-letters removed.
		string shareContext = ((!_previousTabMastered) ? "NEWSTATUS_" : "MASTERSTATUS_");
		// The selected tab plus the page offset gives the status being shown.
		string statusName = PokerIQLogic.Instance.FortuneModel.WealthStatuses[_previousTab + _wealthStatusOffset].name.ToUpper();
		shareContext = shareContext + PokerMisc.RemoveNonAlphabetsFromString(statusName);
		SELRANEX.Debug.Log("SHARE CONTEXT: " + shareContext);
		UIAnalyticsConfig.UIActionIDs aStatus = (_previousTabMastered ? UIAnalyticsConfig.UIActionIDs.ShareWealthStatusMastered : UIAnalyticsConfig.UIActionIDs.ShareWealthStatusAchieved);
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { 
		{
			AnalyticsLocation.ToString(),
			aStatus.ToString()
		} });
		PokerIQLogic.Instance.IQFront.facebookManager.PublishFeed(shareContext);
	}

	public void PrintClicked()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { 
		{
			AnalyticsLocation.ToString(),
			UIAnalyticsConfig.UIActionIDs.PrintWealthCertificateClicked.ToString()
		} });
		// Opens the certificate page for the shown status and the player's uppercased full name in
		// a new browser window by evaluating JavaScript in the hosting page.
		Application.ExternalEval("window.open(\"" + PokerMisc.GetWealthCertificateURL(_pendingWealthIndex, PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().FullName.ToUpper()) + "\")");
	}

	public void CloseButtonClicked()
	{
		HideDialog();
	}

	private void PopulateWealthInfo(int aWealthIndex)
	{
		aWealthIndex = Mathf.Clamp(aWealthIndex, 0, PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count);
		WealthBackground.Init(PokerIQLogic.Instance.FortuneModel.GetWealthLimit(aWealthIndex));
		WealthRibbon.InitWithIndex(aWealthIndex);
		WealthFrameContent.Init(aWealthIndex);
		WealthTitle.Init(aWealthIndex);
		// The frame shows the player's real progress only on their current status; a higher status
		// gets 0 stars and a lower one all 5.
		if (aWealthIndex == PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score))
		{
			WealthFrame.InitWithWealth(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
		}
		else if (aWealthIndex > PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score))
		{
			WealthFrame.InitWithIndex(aWealthIndex, 0);
		}
		else
		{
			WealthFrame.InitWithIndex(aWealthIndex, 5);
		}
		if (aWealthIndex == 0)
		{
			// Status 0 has a slogan instead of a threshold; every other status shows its formatted
			// wealth limit followed by "+".
			WealthRequired.text = "GET WEALTHY AND NOTICED";
		}
		else
		{
			WealthRequired.text = PokerMisc.FormatChipAmountWithDollarSign(PokerIQLogic.Instance.FortuneModel.GetWealthLimit(aWealthIndex)) + "+";
		}
		// Parts that depend on stats are hidden first, so values from the previous tab are not
		// left on screen while stats are still loading.
		WealthDescription.gameObject.SetActive(value: false);
		ShareButton.gameObject.SetActive(value: false);
		PrintButton.gameObject.SetActive(value: false);
		AchievedRibbon.SetActive(value: false);
		MasteredRibbon.SetActive(value: false);
		AchievedReward.gameObject.SetActive(value: false);
		_pendingWealthIndex = aWealthIndex;
		// With stats already known the rest is filled now; otherwise HandleUserDataReceivedEvent
		// fills it later for whatever _pendingWealthIndex holds then.
		if (_playerStats != null)
		{
			PopulateWealthInfoLate();
		}
	}

	/// <summary>
	/// Ignores events for other users and unsubscribes on the first event for the own user, even
	/// when the stats turn out to be null; in that case the stats-dependent parts stay hidden.
	/// </summary>
	private void HandleUserDataReceivedEvent(int aUserID)
	{
		if (aUserID != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
		{
			return;
		}
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandleUserDataReceivedEvent;
		if (PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(aUserID) == null)
		{
			UnityEngine.Debug.LogWarning("WealthStatusInfoDialog::HandleUserDataReceivedEvent: GetAnyUserStats returned null");
			return;
		}
		_playerStats = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(aUserID);
		PopulateWealthInfoLate();
	}

	/// <summary>
	/// Needs _playerStats to be set. A status counts as achieved up to the highest reached, and as
	/// mastered below it or at it with 5 stars; with highest 4 and 3 stars, status 3 is mastered, 4
	/// only achieved, and 5 neither.
	/// </summary>
	private void PopulateWealthInfoLate()
	{
		WealthDescription.gameObject.SetActive(value: true);
		bool isAchieved = _pendingWealthIndex <= _playerStats.highestwealthstatus;
		bool isMastered = _pendingWealthIndex < _playerStats.highestwealthstatus || (_pendingWealthIndex == _playerStats.highestwealthstatus && _playerStats.highestwealthstatusstars == 5);
		_previousTabMastered = isMastered;
		// The reward text is always built but shown only for a status not yet achieved.
		AchievedReward.text = "ACHIEVE THIS STATUS AND RECEIVE " + PokerMisc.FormatChipAmountWithDollarSign(PokerIQLogic.Instance.FortuneModel.GetWealthStatusReward(_pendingWealthIndex));
		AchievedReward.gameObject.SetActive(!isAchieved);
		if (isAchieved)
		{
			// Mastered statuses use WealthStatusMasteredDialog's certificate texts, and achieved
			// ones use WealthStatusAchievedDialog's.
			WealthDescription.text = (isMastered ? WealthStatusMasteredDialog.CertificateTexts[_pendingWealthIndex] : WealthStatusAchievedDialog.CertificateTexts[_pendingWealthIndex]);
		}
		else
		{
			// For a status not yet reached, this shows the amount still missing, the status limit
			// minus the current score.
			WealthDescription.text = PokerMisc.FormatChipAmountWithDollarSign(PokerIQLogic.Instance.FortuneModel.GetWealthLimit(_pendingWealthIndex) - PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
			WealthDescription.text += " needed to reach this\nWealth Status!";
		}
		ShareButton.gameObject.SetActive(isAchieved);
		PrintButton.gameObject.SetActive(isAchieved);
		MasteredRibbon.SetActive(isMastered);
		// PopulateWealthInfo already hid AchievedRibbon, so a mastered status shows only the
		// mastered ribbon.
		if (!isMastered)
		{
			AchievedRibbon.SetActive(isAchieved);
		}
	}

	/// <summary>
	/// Returns early when the tab is already selected. Otherwise it gives every tab the ribbon
	/// sprite of its status, dims tabs above the player's status, selects the new tab and deselects
	/// the previous one.
	/// </summary>
	private void UpdateNavigation(int aTabIndex)
	{
		aTabIndex = Mathf.Clamp(aTabIndex, 0, Tabs.Count);
		if (aTabIndex == _previousTab)
		{
			return;
		}
		for (int i = 0; i < Tabs.Count; i++)
		{
			Tabs[i].GetComponent<Image>().sprite = RibbonList.GetRibbonByIndex(i + _wealthStatusOffset);
			Tabs[i].DimmTab(_playerWealthIndexAtStart < i + _wealthStatusOffset);
			if (i == aTabIndex)
			{
				Tabs[i].SelectTab(aSelected: true);
			}
			else if (i == _previousTab)
			{
				Tabs[i].SelectTab(aSelected: false);
			}
		}
		_previousTab = aTabIndex;
		// Nine or fewer statuses fit on one page: both end tabs stay visible and both arrows are
		// hidden, and PlayerProgress is left as it is.
		if (PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count <= 9)
		{
			Tabs[0].HideTab(aHide: false);
			Tabs[Tabs.Count - 1].HideTab(aHide: false);
			PreviousWealthStatusButton.gameObject.SetActive(value: false);
			NextWealthStatusButton.gameObject.SetActive(value: false);
			return;
		}
		// With more statuses, the first page hides its last tab and shows the Next button, while
		// the second page hides its first tab and shows the Previous button.
		Tabs[0].HideTab(_wealthStatusOffset != 0);
		PreviousWealthStatusButton.gameObject.SetActive(_wealthStatusOffset != 0);
		Tabs[Tabs.Count - 1].HideTab(_wealthStatusOffset == 0);
		NextWealthStatusButton.gameObject.SetActive(_wealthStatusOffset == 0);
		// The progress marker is shown only on the page that holds the player's status.
		PlayerProgress.gameObject.SetActive((_playerWealthIndexAtStart < 7 && _wealthStatusOffset == 0) || (_playerWealthIndexAtStart >= 7 && _wealthStatusOffset != 0));
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);
		WealthStatusInfoParameters wealthStatusInfoParameters = aParams as WealthStatusInfoParameters;
		if (wealthStatusInfoParameters != null)
		{
			// Too large an override falls to the last status, and anything below -1 becomes -1,
			// meaning no override.
			_wealthStatusIndexOverride = Mathf.Clamp(wealthStatusInfoParameters.WealthStatusIndexOverride, -1, PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count - 1);
		}
		_playerWealthIndexAtStart = PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
		_playerStarIndexAtStart = PokerIQLogic.Instance.FortuneModel.GetWealthStarIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
		// A first guess at the page from the override; the branches below set the offset again.
		_wealthStatusOffset = ((_wealthStatusIndexOverride >= 7) ? 7 : 0);
		_tabWidth = Tabs[0].GetComponent<LayoutElement>().minWidth + TabContainer.spacing;
		ProfilePictureCache.Instance.LoadProfilePictureToImage(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser(), Avatar);
		AvatarFrame.InitWithIndex(_playerWealthIndexAtStart, _playerStarIndexAtStart);
		// pageStart matches the offset the player's status will have. With player index 8,
		// pageStart 7, a tab width of 100 and padding 10, the marker x is (8+1-7)*100+10+100 =
		// 310.
		int pageStart = ((_playerWealthIndexAtStart >= 7 && PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count > 9) ? 7 : 0);
		PlayerProgress.localPosition = new Vector2((float)(_playerWealthIndexAtStart + 1 - pageStart) * _tabWidth + ProgressPadding + _tabWidth, PlayerProgress.localPosition.y);
		if (PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id) == null)
		{
			// The handler is added before the request is sent, so a response that raises the event
			// is handled.
			PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandleUserDataReceivedEvent;
			PokerIQLogic.Instance.CommonController.RequestUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);
		}
		else
		{
			_playerStats = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);
		}
		// The starting status is 0 for an intro, the override if one is set, and otherwise the
		// player's own; here the content is filled before the navigation, the reverse of
		// WealthTabClicked.
		if (wealthStatusInfoParameters != null && wealthStatusInfoParameters.Intro)
		{
			_wealthStatusOffset = 0;
			PopulateWealthInfo(0);
			UpdateNavigation(0);
		}
		else if (_wealthStatusIndexOverride >= 0)
		{
			// The second page is used only with more than nine statuses, where tab = status - 7.
			if (_wealthStatusIndexOverride >= 7 && PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count > 9)
			{
				_wealthStatusOffset = 7;
			}
			PopulateWealthInfo(_wealthStatusIndexOverride);
			UpdateNavigation(_wealthStatusIndexOverride - _wealthStatusOffset);
		}
		else
		{
			if (_playerWealthIndexAtStart >= 7 && PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count > 9)
			{
				_wealthStatusOffset = 7;
			}
			PopulateWealthInfo(_playerWealthIndexAtStart);
			UpdateNavigation(_playerWealthIndexAtStart - _wealthStatusOffset);
		}
	}
}
