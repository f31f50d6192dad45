/*
 * Binds one seat's table UI to a poker player and keeps it in step with game events. AddPlayer
 * must run first: it stores the player and the seat's PlayerUIMapping, which every other handler
 * dereferences, then fills in the name, chips, avatar picture and wealth frame. Turn, bet, fold,
 * blind and round handlers then drive animations, sounds and the all-in marker, passing the last
 * chip count from HandlePlayerChipsUpdatedEvent to HandleTurnEvent and HandleBetEvent. Wealth
 * frames follow the player's score through the players model's ChangedEvent, which a request at
 * round end refreshes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class PlayerUIControllerBase : MonoBehaviour
{
	protected PlayerUIMapping _playerUIMapping;
	private Player _player;
	
	/// <summary>
	/// Set by HandleTurnEvent to the chip count when the maximum bet equals it, and null otherwise;
	/// HandleBetEvent compares the bet against it to decide whether to show the all-in state.
	/// </summary>
	protected long? _allInAmount;
	/// <summary>
	/// Latest chip count passed to HandlePlayerChipsUpdatedEvent, read by HandleTurnEvent for
	/// all-in detection.
	/// </summary>
	private long _lastChipAmount;
	/// <summary>
	/// Score last applied to the wealth frame by HandlePlayerModelChangedEvent, so repeated model
	/// events with an unchanged score do nothing.
	/// </summary>
	private long _lastScoreAmount;
	
	protected PlayerUIMapping PlayerUIMapping
	{
		get
		{
			return _playerUIMapping;
		}
	}

	public Player Player
	{
		get
		{
			return _player;
		}
	}
	
	public virtual void AddPlayer(Player aPlayer, PlayerUIMapping aPlayerUIMapping, long aChips)
	{
		_player = aPlayer;
		_playerUIMapping = aPlayerUIMapping;
		_playerUIMapping.userAvatarView.NickName = aPlayer.name;
		_playerUIMapping.userAvatarView.IsActive = true;
		// Runs after _player and _playerUIMapping are assigned, because the chip handler reads
		// both.
		HandlePlayerChipsUpdatedEvent(aChips);

		SELRANEX.Debug.LogFormat("Adding player to the game {0}", SELRANEX.Debug.cat.POKERFORTUNES, _player);
		if (aPlayer.id < 0)
		{
			// Bot ID is a negative number
			var lBotIndex = UnityEngine.Random.Range(1, 16);
			// The integer overload of Random.Range excludes its upper bound, so the path ends in a
			// number from 1 to 15.
			string lResourcePath = "BotAvatarPictures/" + lBotIndex;
			Texture2D lPhotoTexture = Resources.Load<Texture2D>(lResourcePath);
			if (lPhotoTexture != null)
			{
				_playerUIMapping.player3DAvatarView.SetPlayerAvatarTexture(lPhotoTexture);
			}
			else
			{
				SELRANEX.Debug.LogWarningFormat("Could not load bot avatar picture: {0}", SELRANEX.Debug.cat.GAMESTATES, lResourcePath);
			}
		}
		else //its a player
		{
			MakeSureIQPlayerObjectLoaded();
			
			StartCoroutine(LoadOldStyleProfilePictureHackCoroutine(aPlayer.picture, 
			(aTexture) => 
			{
				if(aTexture == null)
				{
					SELRANEX.Debug.LogWarningFormat("Couldn't load old style avatar photo from {0}", SELRANEX.Debug.cat.UI, aPlayer.picture);
					return;
				}
				SELRANEX.Debug.LogFormat(" - Loaded old style avatar photo succesfully from {0}, size {1}x{2}", SELRANEX.Debug.cat.UI, aPlayer.picture, aTexture.width, aTexture.height);
				_playerUIMapping.player3DAvatarView.SetPlayerAvatarTexture(aTexture);
			}));
		}

		// Sync and Refresh Layout for Avatar
		_playerUIMapping.userAvatarView.UpdateLayout();

		// Set Wear
		SetPlayerWear(_player.wearing);

		// respond to changes in the players model
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandlePlayerModelChangedEvent;
		// Removing before adding keeps exactly one subscription if AddPlayer runs more than once
		// on this component.
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandlePlayerModelChangedEvent;
	}
	
	/// <summary>
	/// If the player's IQ object is missing, subscribes a handler that removes itself, then
	/// requests that user's data. The subscription comes before the request so the resulting change
	/// event is not missed.
	/// </summary>
	private void MakeSureIQPlayerObjectLoaded()
	{
		if(_player.iqPlayer != null)
		{
			OnIQPlayerObjectAvailable();
		}
		else
		{
			// Declared as null first so the lambda can refer to itself when it unsubscribes.
			IQ.PlayersModel.ChangedDelegate DelayedWealthStatusFrameUpdate = null;
			
			DelayedWealthStatusFrameUpdate = (IQ.PlayersModel.KeyType changedKey) => 
			{
				SELRANEX.Debug.Log("Got IQ.Player object for Player3DAvatarWealthStatusFrame. Updating frame.", SELRANEX.Debug.cat.POKERFORTUNES);
				
				// the player may already be removed from this seat
				if (_player == null)
				{
					PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= DelayedWealthStatusFrameUpdate;
					return;
				}
				
				// is the changed player our player in the game ? if not, we're probably not interested in it
				if (_player.iqPlayer == null) return;
				
				OnIQPlayerObjectAvailable();
				
				PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= DelayedWealthStatusFrameUpdate;
			};
			
			PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += DelayedWealthStatusFrameUpdate;
			PokerIQLogic.Instance.IQFront.GetController<IQ.IQUserController>().User( new List<int>() {_player.id}, true );
		}
	}
	
	/// <summary>
	/// Requires _player.iqPlayer to be non-null; both callers check this first.
	/// </summary>
	private void OnIQPlayerObjectAvailable()
	{
		SELRANEX.Debug.LogFormat("IQ.Player object is now available for player id {0}: {1}", SELRANEX.Debug.cat.POKERFORTUNES, _player.id, _player.iqPlayer.FullName);
		
		_playerUIMapping.player3DAvatarView.WealthFrame.InitWithWealth(_player.iqPlayer.Score);
	}

	/// <summary>
	/// Clears the seat's views and the player reference, then destroys only this component, not its
	/// GameObject. _lastScoreAmount goes back to 0 so a stale score is not kept.
	/// </summary>
	public virtual void RemovePlayer()
	{
		UIEventManager.Instance.TurnActionTaken -= _playerUIMapping.turnTimeView.HandleTurnActionTaken;

		_playerUIMapping.userAvatarView.ResetLayout();
		_playerUIMapping.turnTimeView.StopTurnTimeAnimation();
		_player = null;
		_lastScoreAmount = 0;
		Destroy(this);
	}
	
	private IEnumerator LoadOldStyleProfilePictureHackCoroutine(string aURL, Action<Texture2D> aCallback)
	{
		WWW www = new WWW(aURL);
		
		yield return www;
		
		aCallback(www.texture);
	}
	
	
	/// <summary>
	/// A new round clears any all-in label and pose left over from the previous hand.
	/// </summary>
	public virtual void HandleRoundStartedEvent(string aRoundID, int aDealerIndex)
	{
		_playerUIMapping.userAvatarView.SetChipAmountTextOverride ( null );
		_playerUIMapping.player3DAvatarView.SetPlayerAllIn ( false );
	}
	
	public virtual void HandleDealHandsEvent()
	{
		
	}

	/// <summary>
	/// Resets the bet stack's position before adding the blind so the animated chips land on a
	/// fresh stack.
	/// </summary>
	public virtual void HandlePayBlindsEvent(long aAmount, bool aBig, bool aFirstRound)
	{
		_playerUIMapping.flyingChipsGroupView.PlayChipStackToBetStackAnimation(_playerUIMapping.playerOrder, aAmount);
		_playerUIMapping.playerBetChipStackView.ResetChipStackPosition();
		_playerUIMapping.playerBetChipStackView.AddChipsWithAnimation(PlayerActions.PlayerAction.Blind, aAmount);
	}

	public virtual void HandlePlayerChipsUpdatedEvent(long aAmount)
	{
		_playerUIMapping.userAvatarView.ChipAmount = aAmount;

		// Bots always get frame level 0; humans use their IQ score, or an ID-based lookup while
		// that object is not loaded yet.
		if(_player.id < 0) // It's a bot
		{
			_playerUIMapping.player3DAvatarView.SetWealthStatusFrame(0);
		}
		else
		{
			if (_player.iqPlayer != null)
			{
				_playerUIMapping.player3DAvatarView.SetWealthStatusFrame(_player.iqPlayer.Score);
			}
			else
			{
				_playerUIMapping.player3DAvatarView.SetWealthStatusFrameByPlayerID(_player.id);
			}
		}
		
		// Sync and Refresh Layout for Avatar
		_playerUIMapping.userAvatarView.UpdateLayout();

		_lastChipAmount = aAmount;
		// A zero count leaves the all-in label in place; any positive count clears it.
		if ( aAmount > 0 )
		{
			_playerUIMapping.userAvatarView.SetChipAmountTextOverride ( null );
			_playerUIMapping.player3DAvatarView.SetPlayerAllIn ( false );
		}
	}
	
	public virtual void DealTableCard()
	{
		
	}
	
	public virtual void HandleTurnEvent(float aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, IList<long> aSuggestedRaiseBets)
	{
		PlayerUIMapping.turnTimeView.TurnTime = aSeconds;
		PlayerUIMapping.turnTimeView.PlayTurnTimeAnimation();
		PlayerUIMapping.player3DAvatarView.SetPlayerTurn(true);
		
		_allInAmount = null;
		// Example: with 500 chips and a maximum bet of 500, _allInAmount becomes 500; with a
		// maximum of 400 it stays null and no later bet can show all-in.
		if (aMaxBet == _lastChipAmount) _allInAmount = _lastChipAmount;
		
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(AudioBank.Instance.NextPlayer);
	}

	public virtual void HandleBetEvent(long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime)
	{
		PlayerUIMapping.turnTimeView.StopTurnTimeAnimation();
		
		PlayerActions.PlayerAction chipStackAction;
		// A raise is chosen first whatever the amount; otherwise a positive amount is a call and
		// zero is a check.
		if (aIsRaise)
		{
			chipStackAction = PlayerActions.PlayerAction.Raise;
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(AudioBank.Instance.Raise);
			
			PlayerUIMapping.player3DAvatarView.TriggerPlayerRaise();
		}
		else if (aBetAmount > 0)
		{
			chipStackAction = PlayerActions.PlayerAction.Call;
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(AudioBank.Instance.Call);
			
			PlayerUIMapping.player3DAvatarView.TriggerPlayerCall();
		}
		else
		{
			chipStackAction = PlayerActions.PlayerAction.Check;
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(AudioBank.Instance.Check);
			
			PlayerUIMapping.player3DAvatarView.TriggerPlayerCheck();
		}

		
		//Only play chip stack animation if player put chips in the pot
		if ( aBetAmount > 0 )
		{
			PlayerUIMapping.flyingChipsGroupView.PlayChipStackToBetStackAnimation(_playerUIMapping.playerOrder, aBetAmount);
			PlayerUIMapping.playerBetChipStackView.ResetChipStackPosition();
			PlayerUIMapping.playerBetChipStackView.AddChipsWithAnimation(chipStackAction, aBetAmount);
		}

		PlayerUIMapping.player3DAvatarView.SetPlayerTurn(false);
		
		// Lifted comparison on a nullable long: a null _allInAmount never equals the bet, so the
		// all-in state appears only when the turn allowed it and the bet used every chip.
		if (_allInAmount == aBetAmount)
		{
			_playerUIMapping.userAvatarView.SetChipAmountTextOverride ( "all-in" );
			_playerUIMapping.player3DAvatarView.SetPlayerAllIn ( true );
			
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(AudioBank.Instance.AllIn);
		}
	}

	public virtual void HandleFoldEvent (bool aOutOfTime)
	{
		SELRANEX.Debug.LogTrace ("HandleFoldEvent", SELRANEX.Debug.cat.GAMESTATES, null);
		PlayerUIMapping.turnTimeView.StopTurnTimeAnimation();
		
		// Cards are folded by this seat's playerOrder.
		PlayerUIMapping.dealCardsPlayerView.FoldCards(this.PlayerUIMapping.playerOrder);
		
		PlayerUIMapping.player3DAvatarView.SetPlayerFold();
		PlayerUIMapping.player3DAvatarView.SetPlayerTurn(false);
		
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(AudioBank.Instance.Fold);
	}
	
	public void HandleChatEvent(int aEmoticonID)
	{
		SELRANEX.Debug.LogTrace ("HandleChatEvent", SELRANEX.Debug.cat.GAMESTATES, null);
		// Emoticons appear only while PokerConfig.GetChat() is on; otherwise the ID is only
		// logged.
		if (PokerConfig.GetChat()) PlayerUIMapping.player3DAvatarView.PlayerAvatarEmoticonView.ShowEmoticon(aEmoticonID);
		else SELRANEX.Debug.LogDebugFormat ("Suppressing chat message (EmoticonID: {0})", SELRANEX.Debug.cat.GAMESTATES, aEmoticonID);
	}

	public void HandlePlayerWearEvent(int aItemID)
	{
		SELRANEX.Debug.LogTrace ("HandlePlayerWearEvent", SELRANEX.Debug.cat.GAMESTATES, null);
		SetPlayerWear ( aItemID );
	}

	/// <summary>
	/// Only writes log lines; the item ID changes no view.
	/// </summary>
	private void SetPlayerWear(int aItemID)
	{
		SELRANEX.Debug.LogTraceFormat ("SetPlayerWear {0}", SELRANEX.Debug.cat.GAMESTATES, aItemID);
		SELRANEX.Debug.LogWarningFormat ("Hat's are currently disabled", SELRANEX.Debug.cat.GAMESTATES);
	}

	public void HandlePlayerConsumeEvent (int aItemID, Player aConsumingPlayer)
	{
		SELRANEX.Debug.LogTraceFormat ("HandlePlayerConsumeEvent {0}", SELRANEX.Debug.cat.GAMESTATES, aItemID);
	}

	public void HandleRoundEndedEvent()
	{
		SELRANEX.Debug.LogTraceFormat("PlayerUIControllerBase::HandleRoundEndedEvent", SELRANEX.Debug.cat.GAMESTATES);
		
		// The seat may already be empty when the round ends.
		if (_player == null) return;
		
		// Re-requests this player's data so the model change it causes can reach
		// HandlePlayerModelChangedEvent with a fresh score.
		PokerIQLogic.Instance.IQFront.GetController<IQ.IQUserController>().User( new List<int>() {_player.id}, true );
	}
	
	/// <summary>
	/// Ignores changedKey and reacts only to this seat's score. Example: _lastScoreAmount 0 and
	/// score 1200 update the frame and store 1200; a later event still at 1200 does nothing.
	/// </summary>
	private void HandlePlayerModelChangedEvent(IQ.PlayersModel.KeyType changedKey)
	{
		if (_player == null) return;
		
		// is the changed player our player in the game ? if not, we're probably not interested in it
		if (_player.iqPlayer == null) return;
		
		// is the update state's score changing ? if not, we're probably not interested in it
		if (_lastScoreAmount != _player.iqPlayer.Score)
		{
			SELRANEX.Debug.LogFormat("Score amount changed from {0} to {1} for player {2}", SELRANEX.Debug.cat.POKERFORTUNES, 
								_lastScoreAmount, _player.iqPlayer.Score, _player.iqPlayer.FullName);
			_playerUIMapping.player3DAvatarView.SetWealthStatusFrame(_player.iqPlayer.Score);
			_lastScoreAmount = _player.iqPlayer.Score;
		}
	}
}
