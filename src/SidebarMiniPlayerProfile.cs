/*
 * Shows a sidebar detail panel with one player's profile. A show/hide event picks the player,
 * clears the old fields and fills name, avatar, flag, location, wealth status and rankings at once
 * from the player object. It then requests the extended stats and waits for the buddy model's
 * user-changed event to fill chips, gold, fortune, hand counts and best hand. The open state is
 * copied into the static ProfileOpenState by the OpenCloseUI override. Event subscriptions are
 * made in Init and removed in OnDestroy, while the user-changed listener is added per request and
 * removed once the matching reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class SidebarMiniPlayerProfile : SidebarDetailView
{

	/// <summary>
	/// Static so other classes can read it without an instance; this class writes it only in its
	/// OpenCloseUI override.
	/// </summary>
	public static SidebarDetailOpenStates ProfileOpenState = SidebarDetailOpenStates.CLOSED;
	
	/// <summary>
	/// Replaced by each show/hide event that passes the early returns, including with null on a
	/// hide, so it can still point at the last player after the view closes.
	/// </summary>
	private static IQ.Player _player;
	public static IQ.Player ProfilePlayer{ get { return _player; } }
	/// <summary>
	/// Filled in PopulateContentLate from the buddy model once the stats reply for this player
	/// arrives.
	/// </summary>
	private AServAnyUserStatsResponse.Stats _playerStats;

	[Header( "UI Analytics Settings" )]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header( "References" )]
	public Sprite DefaultAvatar;
	public Sprite DefaultFlag;
	public CardSpriteReference MiniCards;
	public WealthStatusBackgroundList WealthBackgrounds;

	[Header( "UI Elements" )]
	public ThrobberScript Throbber;
	public GameObject UserError;
	public RectTransform Content;
	public GameObject ButtonRemovePokerBuddy;

	[Header( "UI Elements - Wealth" )]
	public Image Avatar;
	public WealthStatusFrame AvatarFrame;
	public WealthStatusRibbon WealthRibbon;
	public Image Flag;
	public Text NameField;
	public Text WealthField;
	public Text NextWealthStatusIn;
	public Text NextWealthStatusInValue;
	public Text WealthStatusRange;
	public PlayerInteractionButtons InteractionButtons;
	/// <summary>
	/// Each entry is re-tinted from the player's score on every UpdateContentEarly call.
	/// </summary>
	public List< WealthStatusText > WealthTextColors = new List< WealthStatusText >();
	public WealthStatusBackground WealthBoxBackground;
	public Text WealthStatusTitle;
	public WealthStatusTitle WealthStatusTitleImage;
	public WealthStatusStars WealthStatusStars;
	public Text WealthStatusDescription;

	// Wealth Breakdown
	[Header( "UI Elements - Wealth Breakdown" )]
	public Text ChipValueField;
	public Text GoldValueField;
	public Text FortuneValueField;

	// Game Info
	[Header( "UI Elements - Game" )]
	public Sprite MysteryCard;

	/// <summary>
	/// Each Image's parent object is hidden by ResetOldContent and shown again only for cards that
	/// resolve to a sprite; PopulateContentLate reads besthand.cards at the same index, and its
	/// no-best-hand branch uses entry 0.
	/// </summary>
	public List< Image > Cards = new List< Image >();
	public Text BestHandField;
	public Text GamesPlayedField;
	public Text GamesWonField;
	public Text BiggestPotWonField;
	public WealthStatusBackground GameBoxBackground;

	// Rankings
	[Header( "UI Elements - Ranking" )]
	public Text GlobalRanking;
	public Text CountryName;
	public Text CountryRanking;
	public Text CityName;
	public Text CityRanking;

	// UI Functions

	public void CloseButtonClicked()
	{
		// A hide with a null player passes the null check because aShow is false, sets the current
		// player to null, skips loading and closes the view.
		UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent( false, null );
	}

	public void WealthInfoButtonClicked()
	{
		SELRANEXAnalytics.SendEventAll( "UIEvent", new Dictionary< string, object >() { { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.WealthInfoClicked.ToString() } } );
		// Reads the score of the currently stored player, so a player must have been shown before
		// this button is used.
		DialogManager.ShowDialog( DialogUIControllerActual.DialogsAvailable.WealthStatusInfo, new WealthStatusInfoParameters( false, PokerIQLogic.Instance.FortuneModel.GetWealthIndex( _player.Score ) ) );
	}

	public void FortunesButtonClicked()
	{
		SELRANEXAnalytics.SendEventAll( "UIEvent", new Dictionary< string, object >() { { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.FortuneBrowserClicked.ToString() } } );

		// Only on 4:3 screens is the right sidebar closed before the fortune browser scene loads.
		if( MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 )
		{
			UIEventManager.Instance.RequestSidebarOpenClose( SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.RIGHT );
		}
		
		// Once the scene is loaded, FireFortuneBrowserOpenCloseEvent is called with OPEN and the
		// current player.
		LoadingUIController.Instance.LoadSceneAndThen< FortuneBrowserUIController.FortuneBrowserOpenStates, IQ.Player >( SceneDefinitions.FORTUNEBROWSER, typeof( FortuneBrowserUIController ), UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent, FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, _player );
	}

	public void RemovePokerBuddyButtonClicked()
	{
		PokerIQLogic.Instance.CommonController.RemoveBuddy( _player.id );
		// Hidden at once; UpdateContentEarly only ever shows this button, and ResetOldContent is
		// what hides it for the next player.
		ButtonRemovePokerBuddy.SetActive( false );
	}

	// UI Event Delegates

	private void HandleSidebarOpenStateChange( SidebarUIController.SidebarOpenStates aSidebarOpenState )
	{
		// NONE and LEFT are the states in which the right sidebar, which holds this view, is not
		// open.
		if( aSidebarOpenState == SidebarUIController.SidebarOpenStates.NONE || aSidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT )
		{
			// If the sidebar is closed (by the user), make sure to also close the detail view if it's still open
			if( SidebarDetailOpenState == SidebarDetailOpenStates.OPEN )
			{
				OpenCloseUI( SidebarDetailOpenStates.CLOSED );
			}
		}
	}
	
	private void HandleMiniPlayerProfileShowHideEvent( bool aShow, IQ.Player aPlayer )
	{
		// Requests arriving while the base view animates are dropped, not queued.
		if( _detailViewAnimating )
		{
			return;
		}
		
		if( aShow && aPlayer == null )
		{
			Debug.LogError( "SidebarMiniPlayerProfile::HandleMiniPlayerProfileShowHideEvent: Mini Player Profile was asked to be opened, but no IQ.Player object was provided! Ignoring." );
			return;
		}
		
		// Auto open the sidebar if it's closed
		// We need to open up the sidebar right at the start, because we need to fill the content before the sidebar is completely open
		if( SidebarUIController.SidebarOpenState != SidebarUIController.SidebarOpenStates.BOTH &&  SidebarUIController.SidebarOpenState != SidebarUIController.SidebarOpenStates.RIGHT )
		{
			UIEventManager.Instance.RequestSidebarOpenClose( SidebarUIController.SidebarOpenActions.OPEN, SidebarUIController.SidebarOpenStates.RIGHT );
		}

		// A show or hide for the player already on screen acts as a toggle, because aShow is not
		// checked: it closes both the sidebar and the view.
		if( SidebarDetailOpenState == SidebarDetailOpenStates.OPEN && _player != null && aPlayer != null &&  _player.id == aPlayer.id  )
		{
			// Asked to open/close the same profile as it already is open, do a normal close and exit
			UIEventManager.Instance.RequestSidebarOpenClose( SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.RIGHT );
			OpenCloseUI( SidebarDetailOpenStates.CLOSED );
			return;
		}
		
		// Must be set before the populate calls, because they read the stored player for country,
		// city, rankings and the buddy button.
		_player = aPlayer;

		// We need to do it here because if the detail view was already open (and closing), we stop listening to user changes, so we need to restart listening to it
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandleUserDataReceivedEvent;	// Make sure to remove any leftover listeners

		if( _player != null )
		{
			ResetOldContent();
			PopulateContentEarly( aPlayer );
			// Puts the content panel back at a fixed local position for each newly shown player.
			Content.localPosition = new Vector3( 0, 600, 0 );

			Throbber.ToggleThrobber( true );

			PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandleUserDataReceivedEvent;
			// The reply comes back through AnyUserChangedEvent carrying the user id, handled by
			// HandleUserDataReceivedEvent.
			PokerIQLogic.Instance.CommonController.RequestUserStats( aPlayer.id );
		}

		// With aShow false and a non-null player, the content is still reset and the stats request
		// still sent before the view closes.
		if( aShow )
		{
			OpenCloseUI( SidebarDetailOpenStates.OPEN );
		}
		else
		{
			OpenCloseUI( SidebarDetailOpenStates.CLOSED );
		}
	}

	private void HandleUserDataReceivedEvent( int aUserID )
	{
		// The event fires for any user; other ids are ignored and the listener stays subscribed
		// until this player's reply arrives.
		if( aUserID != _player.id )
		{
			return;
		}

		Throbber.ToggleThrobber( false );

		// One reply per request: later changes to this user don't repopulate the panel unless a
		// new request subscribes again, as the shop handler does.
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandleUserDataReceivedEvent;
		
		// If the mini player profile extended data are null, then something was wrong and fail
		if( PokerIQLogic.Instance.BuddyModel.GetAnyUserStats( aUserID ) == null )
		{
			Debug.LogWarning( "SidebarMiniPlayerProfile::HandleUserDataReceivedEvent: GetAnyUserStats returned null" );
			// The stat fields keep the "-" placeholders written by ResetOldContent.
			UserError.SetActive( true );
			return;
		}

		PopulateContentLate( _player );
		// Runs after PopulateContentLate, so for the own user the local OwnChipsTotal overwrites
		// the chip value taken from the stats reply.
		UpdateContentEarly( _player );	// Float the wealth numbers, if animating, will start the anims
	}

	private void HandleShopStatusCompletedEvent( bool aSuccess )
	{
		// If the Popup is not open or we haven't got any friend selected, just fail
		if( !aSuccess || ProfileOpenState == SidebarDetailOpenStates.CLOSED || _player == null || _player.id != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id )
		{
			return;
		}

		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent += HandleUserDataReceivedEvent;
		PokerIQLogic.Instance.CommonController.RequestUserStats( _player.id );
	}

	private void HandleWinningCardsRevealedEvent()
	{
		// Checks the static ProfileOpenState, which the OpenCloseUI override keeps in step with
		// the view.
		if( ProfileOpenState == SidebarDetailOpenStates.CLOSED || _player == null )
		{
			return;
		}

		// Make sure to update the visible player, in case the opponents' profiles can be opened at winner popup time
		UpdateContentEarly( _player );
	}

	// Overridables

	protected override void OpenCloseUI( SidebarDetailOpenStates aNewState )
	{
		// Make sure to store what is the new state
		ProfileOpenState = aNewState;

		base.OpenCloseUI( aNewState );
	}

	// Implementation

	private void PopulateContentEarly( IQ.Player aPlayer )
	{
		// firstName must be non-null here, as must the country record's name when a country id is
		// set.
		NameField.text = aPlayer.firstName.ToUpper();

		ProfilePictureCache.Instance.LoadProfilePictureToImage( aPlayer, Avatar );

		if( !string.IsNullOrEmpty( aPlayer.countryid ) )
		{
			Flag.sprite = FlagSpriteReference.GetSprite( aPlayer.countryid );
		}

		// Reads the stored player; it is the same object as aPlayer because the show handler
		// assigns it first.
		string CountryNameValue = string.IsNullOrEmpty( _player.countryid ) ? null : PokerIQLogic.Instance.IQFront.countriesModel.GetCountry( _player.countryid.ToString() ).name;
		
		if( string.IsNullOrEmpty( CountryNameValue ) )
		{
			CountryNameValue = "COUNTRY";
		}

		CountryName.text = CountryNameValue.ToUpper();

		string CityNameValue = "CITY";
		if( !string.IsNullOrEmpty( _player.city ) )
		{
			// Keeps the text before the first comma, so "Springfield, Ohio" shows as
			// "SPRINGFIELD"; a city with no comma is kept whole.
			string[] CitySplit = _player.city.Split( new string[]{ "," }, StringSplitOptions.None );
			CityNameValue = CitySplit[ 0 ];
		}

		CityName.text = CityNameValue.ToUpper();

		UpdateContentEarly( aPlayer );
	}

	private void UpdateContentEarly( IQ.Player aPlayer )
	{
		// Only for the own user are the chip total and the next-status hint written.
		bool HasOwnPlayer = ( aPlayer.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id );

		// Set avatar's wealth status frame
		AvatarFrame.InitWithWealth( aPlayer.Score );
		WealthRibbon.InitWithWealth( aPlayer.Score );
		WealthStatusTitleImage.Init( aPlayer.Score );
		WealthStatusStars.InitWithWealth( aPlayer.Score );
		WealthBoxBackground.Init( aPlayer.Score );
		GameBoxBackground.Init( aPlayer.Score );
		
		for( int i = 0; i < WealthTextColors.Count; i++ )
		{
			WealthTextColors[ i ].Init( aPlayer.Score );
		}

		// A Value of -1 marks an open-ended top range, shown as the lower bound followed by "+".
		KeyValuePair< long, long > Range = PokerIQLogic.Instance.FortuneModel.GetWealthRange( aPlayer.Score );

		// First hide the stuff for the next wealth status, we will later show them if neccessary
		NextWealthStatusIn.gameObject.SetActive( false );
		NextWealthStatusInValue.gameObject.SetActive( false );

		if( HasOwnPlayer )
		{
			ChipValueField.text = PokerMisc.FormatChipAmountWithDollarSign( PokerIQLogic.Instance.PlayerModel.OwnChipsTotal );

			int CurrentWealthIndex = PokerIQLogic.Instance.FortuneModel.GetWealthIndex( aPlayer.Score );
			// -1 means no status was found and the last index is the top status; in both cases no
			// hint is shown.
			if( CurrentWealthIndex != -1 && CurrentWealthIndex != PokerIQLogic.Instance.FortuneModel.WealthStatuses.Count - 1 ) // Not the max wealth status
			{
				NextWealthStatusIn.gameObject.SetActive( true );
				NextWealthStatusInValue.gameObject.SetActive( true );

				long NextLimit = -1;
				// Check if we are the mex wealth star at the current status
				if( PokerIQLogic.Instance.FortuneModel.GetWealthStarIndex( aPlayer.Score ) == PokerIQLogic.Instance.FortuneModel.GetWealthStatusMaxStars( CurrentWealthIndex ) )
				{
					NextWealthStatusIn.text = "$ TO NEXT WEALTH STATUS:";
					NextLimit = PokerIQLogic.Instance.FortuneModel.GetWealthLimit( CurrentWealthIndex + 1 ) - aPlayer.Score;
				}
				else
				{
					NextWealthStatusIn.text = "$ TO NEXT WEALTH STAR:";
					NextLimit = PokerIQLogic.Instance.FortuneModel.GetWealthStarLimit( CurrentWealthIndex, PokerIQLogic.Instance.FortuneModel.GetWealthStarIndex( aPlayer.Score ) + 1 ) - aPlayer.Score;
				}
				
				NextWealthStatusInValue.text = PokerMisc.FormatChipAmountWithDollarSign( NextLimit );
			}
		}
		
		WealthField.text = "WEALTH: " + PokerMisc.FormatChipAmountWithDollarSign( aPlayer.Score );
		WealthStatusTitle.text = PokerIQLogic.Instance.FortuneModel.GetWealthStatusTitle( aPlayer.Score ).ToUpper();
		WealthStatusDescription.text = "<i>\"" + PokerIQLogic.Instance.FortuneModel.GetWealthStatusDescription( aPlayer.Score ) + "\"</i>";

		if( Range.Value == -1 )
		{
			WealthStatusRange.text = PokerMisc.FormatChipAmountWithDollarSign( Range.Key ) + "+";
		}
		else
		{
			WealthStatusRange.text = PokerMisc.FormatChipAmountWithDollarSign( Range.Key ) + " - " + PokerMisc.FormatChipAmount( Range.Value );
		}

		InteractionButtons.Init( aPlayer );

		// A rank of 0 shows "-." (ResetOldContent shows "?." until data arrives); a rank of 42
		// shows "42.".
		if( _player.worldrank == 0 )
		{
			GlobalRanking.text = "-.";
		}
		else
		{
			GlobalRanking.text = _player.worldrank.ToString() + ".";
		}
		
		if( _player.countryrank == 0 )
		{
			CountryRanking.text = "-.";
		}
		else
		{
			CountryRanking.text = _player.countryrank.ToString() + ".";
		}

		if( _player.cityRank == 0 )
		{
			CityRanking.text = "-.";
		}
		else
		{
			CityRanking.text = _player.cityRank.ToString() + ".";
		}
		
		// Shown only for game friends who are not IQ friends; nothing here hides it again.
		if( PokerIQLogic.Instance.IQFront.playersModel.IsGameFriend( _player.id ) && !PokerIQLogic.Instance.IQFront.playersModel.IsIQFriend( _player.id ) )
		{
			ButtonRemovePokerBuddy.SetActive( true );
		}
	}

	private void PopulateContentLate( IQ.Player aPlayer )
	{
		// Non-null here, because HandleUserDataReceivedEvent returns before this call when the
		// stats are null.
		_playerStats = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats( aPlayer.id );

		ChipValueField.text = PokerMisc.FormatChipAmountWithDollarSign( _playerStats.chips );
		GoldValueField.text = PokerMisc.FormatChipAmountWithDollarSign( _playerStats.totalgoldvalue );
		FortuneValueField.text = PokerMisc.FormatChipAmountWithDollarSign( _playerStats.totalfortunevalue );

		GamesPlayedField.text = _playerStats.handsplayed.ToString();
		// The win rate is rounded by the "0" format: 3 won of 8 played gives 37.5 and shows "3 /
		// 38%"; 0 played shows "0 / 0%".
		GamesWonField.text = _playerStats.handswon.ToString() + " / " + ( _playerStats.handsplayed > 0 ? ( float )_playerStats.handswon / ( float )_playerStats.handsplayed * 100 : 0f ).ToString( "0" ) + "%";
		BiggestPotWonField.text = PokerMisc.FormatChipAmountWithDollarSign( _playerStats.biggestpotwon );

		if( _playerStats.besthand != null )
		{
			for( int i = 0; i < Cards.Count; i++ )
			{
				// Slots whose card has no sprite stay hidden.
				if( MiniCards.GetSprite( _playerStats.besthand.cards[ i ] ) != null )
				{
					Cards[ i ].sprite = MiniCards.GetSprite( _playerStats.besthand.cards[ i ] );
					Cards[ i ].transform.parent.gameObject.SetActive( true );
				}
			}

			BestHandField.text = PokerMisc.GetHandByID( _playerStats.besthand.hand );
		}
		else	// If the best hand is null, that means that this player doesn't have any recorded hand so just display a player's default
		{
			// With no recorded hand only the first slot is shown, still holding the MysteryCard
			// sprite set by the reset.
			Cards[ 0 ].transform.parent.gameObject.SetActive( true );

			BestHandField.text = "None Yet";
		}
	}

	private void ResetOldContent()
	{
		// Clears everything from the previous player before the new player's fields are filled, so
		// stale values never show while the stats load.
		Avatar.sprite = DefaultAvatar;
		Flag.sprite = DefaultFlag;

		NameField.text = string.Empty;
		WealthField.text = string.Empty;
		WealthStatusTitle.text = string.Empty;
		WealthStatusRange.text = string.Empty;
		WealthStatusDescription.text = string.Empty;

		ChipValueField.text = "-";
		GoldValueField.text = "-";
		FortuneValueField.text = "-";

		BestHandField.text = "-";
		GamesPlayedField.text = "-";
		GamesWonField.text = "-";
		BiggestPotWonField.text = "-";

		GlobalRanking.text = "?.";
		CountryRanking.text = "?.";
		CityRanking.text = "?.";
		
		ButtonRemovePokerBuddy.SetActive( false );

		for( int i = 0; i < Cards.Count; i++ )
		{
			// Every slot gets the mystery sprite and is hidden until the best hand is known.
			Cards[ i ].sprite = MysteryCard;
			Cards[ i ].transform.parent.gameObject.SetActive( false );
		}
	}

	// Life Cycle

	public override void Init()
	{
		SELRANEX.Debug.Log( "SidebarMiniPlayerProfile::Init" );

		// The base setup runs before the event handlers here are subscribed.
		base.Init();
		
		// Subscribe to sidebar events
		UIEventManager.Instance.OnSidebarOpenCloseChanging += HandleSidebarOpenStateChange;
		UIEventManager.Instance.OnMiniPlayerProfileShowHideEvent += HandleMiniPlayerProfileShowHideEvent;
		UIEventManager.Instance.OnShopStatusCompleted += HandleShopStatusCompletedEvent;
		UIEventManager.Instance.WinningCardsRevealed += HandleWinningCardsRevealedEvent;
	}

	void OnDestroy()
	{
		UIEventManager.Instance.OnSidebarOpenCloseChanging -= HandleSidebarOpenStateChange;
		UIEventManager.Instance.OnMiniPlayerProfileShowHideEvent -= HandleMiniPlayerProfileShowHideEvent;
		// Also drops the user-changed listener in case a stats request is still pending when the
		// object is destroyed.
		PokerIQLogic.Instance.BuddyModel.AnyUserChangedEvent -= HandleUserDataReceivedEvent;
		UIEventManager.Instance.OnShopStatusCompleted -= HandleShopStatusCompletedEvent;
		UIEventManager.Instance.WinningCardsRevealed -= HandleWinningCardsRevealedEvent;
	}
}
