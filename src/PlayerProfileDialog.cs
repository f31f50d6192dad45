using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

#if SELRANEX_CAT_DEBUG
using Debug = SELRANEX.Debug;
#endif

public class PlayerProfileDialog : AbstractPokerDialog
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("References")]
	public CardSpriteReference MiniCards;
	public WealthStatusBackgroundList WealthBackgrounds;
	
	[Header("UI Elements")]
	public GameObject ButtonRemovePokerBuddy;
	public GameObject ButtonAddPokerBuddy;
	

	public Image Avatar;
	public WealthStatusFrame AvatarFrame;
	public WealthStatusRibbon WealthRibbon;

	public Image Flag;
	public Text NameField;
	public Text WealthField;
	public Text NextWealthStatusIn;
	public Text NextWealthStatusInValue;

	public Image WealthStatusTitle;
	public WealthStatusStars WealthStatusStars;
	public Text WealthStatusRange;
	public Text WealthStatusDescription;

	public List<Sprite> WealthStatusTexts = new List<Sprite>();
	public List<Sprite> WealthStatusBackgrounds = new List<Sprite>();
	public List<WealthStatusText> WealthTextColors = new List<WealthStatusText>();

	public PlayerInteractionButtons InteractionButtons;
	public WealthStatusBackground WealthBoxBackground;

	public Text CountryField;
	public Image BackgroundColorWealth;
	public Image BackgroundColorHands;

	[Header("UI Elements - Wealth Breakdown")]
	public Text ChipValueField;
	public Text GoldValueField;
	public Text FortuneValueField;

	[Header("UI Elements - Game")]
	public Sprite MysteryCard;
	public List<Image> Cards = new List<Image>();
	public Text BestHandField;
	public Text GamesPlayedField;
	public Text GamesWonField;
	public Text BiggestPotWonField;
	public WealthStatusBackground GameBoxBackground;

	[Header("UI Elements - Ranking")]
	public Text GlobalRanking;
	public Text CountryName;
	public Text CountryRanking;
	public Text CityName;
	public Text CityRanking;

	static private IQ.Player _player;
	private AServAnyUserStatsResponse.Stats _playerStats;

	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get
		{
			return DialogUIControllerActual.DialogsAvailable.PlayerProfile;
		}
	}

	private void PopulateContentEarly(IQ.Player aPlayer)
	{
		var ownPlayfabProfile = aPlayer.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id;

		NameField.text = aPlayer.firstName.ToUpper();
		ProfilePictureCache.Instance.LoadProfilePictureToImage(aPlayer, Avatar);

		string countryFieldName = string.IsNullOrEmpty(aPlayer.countryid) ? null : PokerIQLogic.Instance.IQFront.countriesModel.GetCountry((aPlayer.countryid).ToString()).name;
		CountryField.text = string.IsNullOrEmpty(countryFieldName) ? string.Empty : countryFieldName.ToUpper();

		if(!string.IsNullOrEmpty(aPlayer.countryid))
		{
			Flag.sprite = FlagSpriteReference.GetSprite(aPlayer.countryid);
		}
		
		
		AvatarFrame.InitWithWealth(aPlayer.Score);
		WealthRibbon.InitWithWealth(aPlayer.Score);
		KeyValuePair<long, long> wealthRange = PokerIQLogic.Instance.FortuneModel.GetWealthRange(aPlayer.Score);

		NextWealthStatusIn.gameObject.SetActive(false);
		NextWealthStatusInValue.gameObject.SetActive(false);
		if(ownPlayfabProfile)
		{
			ButtonAddPokerBuddy.SetActive(false);
			var index = PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aPlayer.Score);
			if(index != -1 && index != PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count-1)
			{
				NextWealthStatusIn.gameObject.SetActive(true);
				NextWealthStatusInValue.gameObject.SetActive(true);
				long bestToWinValue;
				if(PokerIQLogic.Instance.FortuneModel.GetWealthStarIndex(aPlayer.Score) == PokerIQLogic.Instance.FortuneModel.GetWealthStatusMaxStars(index))
				{
					NextWealthStatusIn.text = "$ TO NEXT WEALTH STATUS:";
					bestToWinValue = PokerIQLogic.Instance.FortuneModel.GetWealthLimit(index + 1) - aPlayer.Score;
				}
				else
				{
					NextWealthStatusIn.text = "$ TO NEXT WEALTH STAR:";
					bestToWinValue = PokerIQLogic.Instance.FortuneModel.GetWealthStarLimit(index, PokerIQLogic.Instance.FortuneModel.GetWealthStarIndex(aPlayer.Score) + 1) - aPlayer.Score;
				}
				
				NextWealthStatusInValue.text = PokerMisc.FormatChipAmountWithDollarSign(bestToWinValue);
			}
		}
		
		//Wealth Display
		WealthField.text = PokerMisc.FormatChipAmountWithDollarSign(aPlayer.Score).ToString();
		WealthStatusStars.InitWithWealth(aPlayer.Score);

		var wIndex = PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aPlayer.Score);

		if(wIndex >= 0)
		{
			WealthStatusTitle.sprite = WealthStatusTexts[wIndex];
			BackgroundColorWealth.sprite = WealthStatusBackgrounds[wIndex];
			BackgroundColorHands.sprite = WealthStatusBackgrounds[wIndex];
		}
		else
		{
			WealthStatusTitle.sprite = WealthStatusTexts[0];
			BackgroundColorWealth.sprite = WealthStatusBackgrounds[0];
			BackgroundColorHands.sprite = WealthStatusBackgrounds[0];
		}

		for(int i = 0; i < WealthTextColors.Count; i++)
		{
			WealthTextColors[i].Init(aPlayer.Score);
		}

		if(wealthRange.Value == -1)
		{
			WealthStatusRange.text = PokerMisc.FormatChipAmountWithDollarSign(wealthRange.Key) + "+";
		}
		else
		{
			WealthStatusRange.text = PokerMisc.FormatChipAmountWithDollarSign(wealthRange.Key) + " - " + PokerMisc.FormatChipAmount(wealthRange.Value);
		}

		//Rankings
		if(aPlayer.worldrank == 0)
			GlobalRanking.text = "-.";
		else
			GlobalRanking.text = aPlayer.worldrank.ToString() + ".";

		

		string countryDisplayName = string.IsNullOrEmpty(aPlayer.countryid) ? null : PokerIQLogic.Instance.IQFront.countriesModel.GetCountry((aPlayer.countryid).ToString()).name;
		if(string.IsNullOrEmpty(countryDisplayName))
			countryDisplayName = "COUNTRY";
		
		CountryName.text = countryDisplayName.ToUpper();

		if(aPlayer.countryrank == 0)
			CountryRanking.text = "-.";
		else
			CountryRanking.text = aPlayer.countryrank.ToString() + ".";

		
		string cityDisplayName = "CITY";
		if(!string.IsNullOrEmpty(aPlayer.city))
		{
			var wordsUserCity = aPlayer.city.Split(new string[] { "," },StringSplitOptions.None);
			cityDisplayName = wordsUserCity[0];
		}

		CityName.text = cityDisplayName.ToUpper();

		if(aPlayer.cityRank == 0)
			CityRanking.text = "-.";
		else
			CityRanking.text = aPlayer.cityRank.ToString() + ".";

		//Update Request Poker Buddy OR Remove Poker Buddy Buttons
		if(PokerIQLogic.Instance.IQFront.playersModel.IsIQFriend(aPlayer.id) || ownPlayfabProfile)
		{

		}
		else
		{
			ButtonRemovePokerBuddy.SetActive(PokerIQLogic.Instance.IQFront.playersModel.IsGameFriend(aPlayer.id));
			ButtonAddPokerBuddy.SetActive(!PokerIQLogic.Instance.IQFront.playersModel.IsGameFriend(aPlayer.id));
		}
		
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandleUserDataReceivedEvent;
		PokerIQLogic.Instance.CommonController.RequestUserStats(aPlayer.id);
	}

	private void HandleUserDataReceivedEvent(int aUserID)
	{
		if(aUserID != _player.id)
		{
			return;
		}

		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandleUserDataReceivedEvent;
		PopulateContentLate(_player);
	}

	public void PopulateContentLate(IQ.Player aPlayer)
	{
		_playerStats = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats (aPlayer.id);
		
		//Wealth Breakdown
		ChipValueField.text = PokerMisc.FormatChipAmountWithDollarSign(_playerStats.chips);
		GoldValueField.text = PokerMisc.FormatChipAmountWithDollarSign(_playerStats.totalgoldvalue);
		FortuneValueField.text = PokerMisc.FormatChipAmountWithDollarSign(_playerStats.totalfortunevalue);

		//Game Summary
		GamesPlayedField.text = _playerStats.handsplayed.ToString ();
		GamesWonField.text = _playerStats.handswon.ToString() + " / " + (_playerStats.handsplayed > 0 ? (float)_playerStats.handswon / (float)_playerStats.handsplayed * 100 : 0f).ToString("0") + "%";
		BiggestPotWonField.text = PokerMisc.FormatChipAmountWithDollarSign (_playerStats.biggestpotwon);

		//Best Hand
		if (_playerStats.besthand != null)
		{
			for (int i = 0; i < Cards.Count; i++)
			{
				if (MiniCards.GetSprite(_playerStats.besthand.cards[i]) != null)
				{
					Cards[i].sprite = MiniCards.GetSprite(_playerStats.besthand.cards[i]);
					Cards[i].transform.parent.gameObject.SetActive(true);
				}
			}
			BestHandField.text = PokerMisc.GetHandByID (_playerStats.besthand.hand);
		}
		else
		{
			Cards [0].transform.parent.gameObject.SetActive (true);
			BestHandField.text = "None Yet";
		}
	}

	public void RemovePokerBuddyButtonClicked()
	{
		PokerIQLogic.Instance.CommonController.RemoveBuddy(_player.id);
		ButtonRemovePokerBuddy.SetActive(false);
	}

	public void AddPokerBuddyButtonClicked()
	{
		PokerIQLogic.Instance.CommonController.DoBuddyRequest(_player.id);
		ButtonAddPokerBuddy.SetActive(false);
	}

	public void OpenWealthStatus()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() {
			{AnalyticsLocation.ToString(),UIAnalyticsConfig.UIActionIDs.WealthInfoClicked.ToString()}
		});
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.WealthStatusInfo);
	}

	public void OpenFortuneBrowser()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() {
			{AnalyticsLocation.ToString(),UIAnalyticsConfig.UIActionIDs.FortuneBrowserClicked.ToString()}
		});
		DialogUIController.Instance.ClearForcedStack();
		HideDialog();
		UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN,_player);
	}

	public void OpenLeaderboards()
	{
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Leaderboard);
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);
		PopulateContentEarly(_player);
	}

	static public void SetPlayer(IQ.Player aPlayer)
	{
		_player = aPlayer;
	}
}
