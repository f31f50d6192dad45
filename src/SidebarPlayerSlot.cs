using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

/// <summary>
/// One ranked entry in a sidebar list. A click opens the player's profile, or switches the fortune
/// browser to that player if the browser is open.
/// </summary>
public class SidebarPlayerSlot : MonoBehaviour
{
	[Header( "UI Analytics Settings" )]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header( "References" )]
	public Sprite DefaultAvatar;
	public Sprite DefaultFlag;
	public Sprite DefaultFrame;

	[Header( "UI Elements" )]
	public Text NameField;
	public Text WealthField;
	public Image Avatar;
	public Image Flag;
	public Image Frame;
	public RectTransform VisualContent;
	public PlayerInteractionButtons InteractionButtons;

	[Header( "Frame References" )]
	public Sprite Rank1Frame;
	public Sprite Rank2Frame;
	public Sprite Rank3Frame;
	public Sprite RankOtherFrame;

	private IQ.Player _player;

	/// <summary>
	/// Caches used to skip redundant UI writes. Both start at 0, so a first rank of 0 does not set
	/// the frame and a first score of 0 does not set the wealth text.
	/// </summary>
	private int _lastKnownRank;
	private long _lastKnownWealth;

	// UI Functions

	public void PlayerSlotClicked()
	{
		// If we are opening the player from friends/leaderboards mode, we need to change the mode to profile
		if( FortuneBrowserUIController.FortuneBrowserOpenState == FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN )
		{
			UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent( FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, _player );
		}
		else
		{
			SELRANEXAnalytics.SendEventAll( "UIEvent", new Dictionary< string, object >() { { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.OpenPlayerProfileClicked.ToString() } } );
		
			UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent( true, _player );
		}
	}

	public void ConfigureActionButtons()
	{
		InteractionButtons.Init( _player );
	}

	// UI Events

	private void HandleWinningCardsRevealedEvent()
	{
		ConfigureWealth();
	}

	// Impementation

	private void ConfigureRank( int aRank )
	{
		if( aRank != _lastKnownRank )
		{
			_lastKnownRank = aRank;
		
			NameField.text = string.Empty;

			if( aRank > 0 )
			{
				NameField.text = aRank.ToString() + ". ";
			}

			NameField.text += _player.firstName.ToUpper();
			
			switch( aRank )
			{
				case 1:
					Frame.sprite = Rank1Frame;
					break;
				
				case 2:
					Frame.sprite = Rank2Frame;
					break;
				
				case 3:
					Frame.sprite = Rank3Frame;
					break;
				
				default:
					Frame.sprite = RankOtherFrame;
					break;
			}
		}
	}

	private void ConfigureWealth()
	{
		if( _lastKnownWealth != _player.Score )
		{
			_lastKnownWealth = _player.Score;

			WealthField.text = PokerMisc.FormatChipAmountWithDollarSign( _player.Score ).ToString();
		}
	}

	public void Init( int aRank, IQ.Player aPlayer )
	{
		bool OwnPlayer = false;
		bool OpponentInFront = false;

		// Avatar, flag and subscription work runs only when the slot is given a different player
		// object.
		if( _player != aPlayer )
		{
			_player = aPlayer;

			ProfilePictureCache.Instance.TrickleLoadProfilePictureToImage( aPlayer, Avatar );

			if( !string.IsNullOrEmpty( aPlayer.countryid ) )
			{
				Flag.sprite = FlagSpriteReference.GetSprite( aPlayer.countryid );
			}

			if( _player.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id )
			{
				// Only the own player's slot listens for revealed winning cards. OnDestroy checks
				// the same condition before unsubscribing.
				UIEventManager.Instance.WinningCardsRevealed += HandleWinningCardsRevealedEvent;
			}
		}

		// The name is written here on every call, and again in ConfigureRank only when the rank
		// changed.
		NameField.text = string.Empty;
		
		if( aRank > 0 )
		{
			NameField.text = aRank.ToString() + ". ";
		}

		NameField.text += aPlayer.firstName.ToUpper();

		// Configure action buttons of a profile. Is enough to call it once upon initialization (switch active player mode to false), because for own player, buttons are hidden,
		// and the other players opponent buttons are static
		InteractionButtons.Init( aPlayer );
		
		ConfigureRank( aRank );

		if( _player.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id )
		{
			OwnPlayer = true;

			// Seated and not spectating, so the own wealth is left as it is until the winning
			// cards are revealed.
			if( PokerIQLogic.Instance.GameModel.OwnPlayer != null && !PokerIQLogic.Instance.GameModel.IsSpectating )
			{
				OpponentInFront = true;
			}
		}

		// Only update wealth under certain circumstances. We don't display own wealth if it's an opponent in front of own player
		if( OwnPlayer && OpponentInFront )
		{
			return;
		}
	
		ConfigureWealth();
	}

	void OnDestroy()
	{
		if( _player != null && _player.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id )
		{
			UIEventManager.Instance.WinningCardsRevealed -= HandleWinningCardsRevealedEvent;
		}
	}
}
