/*
 * Drives the local player's betting controls by wiring the button view and raise slider events in
 * AddPlayer and unwiring them in RemovePlayer. Each turn event fills in the call amount, the raise
 * bounds and the preset raise amounts, then starts a countdown to a warning sound. Between turns,
 * HandlePreSelectedButtonData keeps a locally computed call amount so a pre-selected call can be
 * shown, and dropped if the amount grows. Button clicks become Fold or Bet calls on the round
 * controller, and a raise takes two steps: enter the confirm state, then bet the slider value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using SELRANEX;
using UnityEngine;
using Debug = SELRANEX.Debug;

public class OwnPlayerUIController : PlayerUIControllerBase, IPlayerUIController
{
	/// <summary>
	/// Set through SetOwnPlayerUIMapping; it must be assigned before AddPlayer, which dereferences
	/// it straight away.
	/// </summary>
	private OwnPlayerUIMapping _ownPlayerUIMapping;
	/// <summary>
	/// The call amount is computed from the pre-selected button data as the other players' max bet
	/// minus our own bet, capped at our chips left. HandleTurnEvent checks it against the turn's
	/// min bet.
	/// </summary>
	private long _manuallyCalculatedCallAmount;
	/// <summary>
	/// Holds the call amount at the moment the call button was pre-selected. It is reset to 0 at
	/// round start and on each table card, so on a new street any positive call amount clears a
	/// pre-selected call.
	/// </summary>
	private long _lastAcceptedPreSelectedCallAmount;
	/// <summary>
	/// True from hand dealing until fold, and false after AddPlayer; while false, the pre-selected
	/// data hides the call button.
	/// </summary>
	private bool _playerActive;
	/// <summary>
	/// Holds the warning-sound coroutine, or null when none has been started or it has been
	/// stopped.
	/// </summary>
	private Coroutine _timeRunningOutCoroutine;

	public OwnPlayerUIController() { }

	public void SetOwnPlayerUIMapping(OwnPlayerUIMapping aOwnPlayerUIMapping)
	{
		_ownPlayerUIMapping = aOwnPlayerUIMapping;
	}

	/// <summary>
	/// Each view handler is subscribed here and removed in RemovePlayer, so calls should be paired.
	/// The TurnActionTaken handler is removed before it is added, so repeated calls leave only one
	/// subscription.
	/// </summary>
	public override void AddPlayer(Player aPlayer, PlayerUIMapping aPlayerUIMapping, long aChips)
	{
		base.AddPlayer(aPlayer, aPlayerUIMapping, aChips);
		_ownPlayerUIMapping.ownPlayerButtonsView.ResetLayout();
		_ownPlayerUIMapping.raiseSliderView.ResetLayout();
		_ownPlayerUIMapping.raiseSliderView.ValueChangedEvent += OnRaiseSliderValueChanged;
		_ownPlayerUIMapping.ownPlayerButtonsView.ButtonClickedAction += OnDoTurnButtonAction;
		_ownPlayerUIMapping.ownPlayerButtonsView.ButtonPreSelectedAction += OnTurnButtonPreSelected;
		_playerActive = false;
		UIEventManager.Instance.TurnActionTaken -= _playerUIMapping.turnTimeView.HandleTurnActionTaken;
		UIEventManager.Instance.TurnActionTaken += _playerUIMapping.turnTimeView.HandleTurnActionTaken;
		PokerIQLogic.Instance.RoundModel.OwnTurnChangedEvent += HandleOwnTurnChangedEvent;
	}

	/// <summary>
	/// Reacts only when the own turn has ended; the warning countdown and any playing warning sound
	/// are stopped then.
	/// </summary>
	private void HandleOwnTurnChangedEvent()
	{
		if (PokerIQLogic.Instance.RoundModel.OwnTurn)
		{
			return;
		}

		StopTimeRunningOutCoroutine();
	}

	public override void RemovePlayer()
	{
		UnityEngine.Debug.Log("OwnPlayerUIController::RemovePlayer");
		base.RemovePlayer();
		_ownPlayerUIMapping.raiseSliderView.ValueChangedEvent -= OnRaiseSliderValueChanged;
		_ownPlayerUIMapping.ownPlayerButtonsView.ButtonClickedAction -= OnDoTurnButtonAction;
		_ownPlayerUIMapping.ownPlayerButtonsView.ButtonPreSelectedAction -= OnTurnButtonPreSelected;
		PokerIQLogic.Instance.RoundModel.OwnTurnChangedEvent -= HandleOwnTurnChangedEvent;
	}

	/// <summary>
	/// A new round clears both views and the accepted pre-selected call amount.
	/// </summary>
	public override void HandleRoundStartedEvent(string aRoundID, int aDealerIndex)
	{
		base.HandleRoundStartedEvent(aRoundID, aDealerIndex);
		_ownPlayerUIMapping.ownPlayerButtonsView.ResetLayout();
		_ownPlayerUIMapping.raiseSliderView.ResetLayout();
		_lastAcceptedPreSelectedCallAmount = 0L;
	}

	public override void HandleDealHandsEvent()
	{
		base.HandleDealHandsEvent();
		_playerActive = true;
	}

	public override void HandlePayBlindsEvent(long aAmount, bool aBig, bool aFirstRound)
	{
		base.HandlePayBlindsEvent(aAmount, aBig, aFirstRound);
	}

	public override void HandlePlayerChipsUpdatedEvent(long aAmount)
	{
		base.HandlePlayerChipsUpdatedEvent(aAmount);
	}

	/// <summary>
	/// A new table card starts a new betting street, so the accepted pre-selected call amount is
	/// reset.
	/// </summary>
	public override void DealTableCard()
	{
		base.DealTableCard();
		_lastAcceptedPreSelectedCallAmount = 0L;
	}

	/// <summary>
	/// aMinBet is used as the call amount, and a call button shows only when it is above 0. The
	/// first and last suggested raise bets become the slider bounds; a null or empty list leaves
	/// both bounds at 0 and disables raising.
	/// </summary>
	public override void HandleTurnEvent(float aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, IList<long> aSuggestedRaiseBets)
	{
		base.HandleTurnEvent(aSeconds, aMinBet, aMaxBet, aMaxFortuneBet, aSuggestedRaiseBets);
		// A mismatch is only logged, and the button still shows the turn's aMinBet.
		if (aMinBet > 0 && aMinBet != _manuallyCalculatedCallAmount)
		{
			Debug.LogErrorFormat("Our manually calculated call amount is wrong: {0}, it should be: {1}", Debug.cat.Normal, _manuallyCalculatedCallAmount, aMinBet);
		}

		bool raiseAvailable = false;
		_ownPlayerUIMapping.ownPlayerButtonsView.UpdateMyTurn(true, aSeconds);
		_ownPlayerUIMapping.raiseSliderView.StartTurnCountdown(aSeconds);

		long minRaiseAmount = 0;
		long maxRaiseAmount = 0;

		if (aSuggestedRaiseBets != null && aSuggestedRaiseBets.Count > 0)
		{
			minRaiseAmount = aSuggestedRaiseBets[0];
			maxRaiseAmount = aSuggestedRaiseBets[aSuggestedRaiseBets.Count - 1];
			raiseAvailable = true;
		}

		_ownPlayerUIMapping.raiseSliderView.MinRaiseAmount = minRaiseAmount;
		_ownPlayerUIMapping.raiseSliderView.MaxRaiseAmount = maxRaiseAmount;

		_ownPlayerUIMapping.ownPlayerButtonsView.CallAmount = aMinBet;
		_ownPlayerUIMapping.ownPlayerButtonsView.CallButtonVisible = aMinBet > 0;
		_ownPlayerUIMapping.ownPlayerButtonsView.RaiseState = raiseAvailable ? OwnPlayerButtonsView.RaiseButtonState.Active : OwnPlayerButtonsView.RaiseButtonState.Inactive;
		_ownPlayerUIMapping.raiseSliderView.IsInteractable = raiseAvailable;

		long ownChips = _playerUIMapping.physicalChipStackGroupView.GetTotalAmountOfChipsInChipStacks();
		// The preset raises work out to ownChips/2 and ownChips, kept only inside the raise
		// bounds. With 1000 chips, min 200 and max 800: half = 500 (kept) and full = 1000 > 800,
		// which gives 0.
		_ownPlayerUIMapping.ownPlayerButtonsView.RaiseHalfPotAmount = CalculateTargetRaiseAmount(ownChips, ownChips + ownChips / 2, minRaiseAmount, maxRaiseAmount);
		_ownPlayerUIMapping.ownPlayerButtonsView.RaiseFullPotAmount = CalculateTargetRaiseAmount(ownChips, ownChips + ownChips, minRaiseAmount, maxRaiseAmount);
		_ownPlayerUIMapping.ownPlayerButtonsView.RaiseAllInAmount = _allInAmount.HasValue ? _allInAmount.Value : 0;
		_ownPlayerUIMapping.ownPlayerButtonsView.UpdateLayout();
		_ownPlayerUIMapping.raiseSliderView.UpdateLayout();
		_ownPlayerUIMapping.raiseSliderView.ResetRaiseSliderValue();
		_ownPlayerUIMapping.ownPlayerButtonsView.RaiseButton.UpdateTabAmount(0);
		// Runs after all amounts and layouts are set for this turn, so any pre-selected action
		// sees the current CallAmount.
		_ownPlayerUIMapping.ownPlayerButtonsView.DoPossiblePreSelectedAction();
		if (raiseAvailable)
		{
			_ownPlayerUIMapping.raiseSliderView.MakeVisuallyActive(true);
		}

		MasterAudio.PlaySoundAndForget(AudioBank.Instance.YourTurn);
		// The handle is kept so StopTimeRunningOutCoroutine can cancel it when the turn ends
		// early.
		_timeRunningOutCoroutine = StartCoroutine(PlayTimeRunningOut(aSeconds));
	}

	/// <summary>
	/// Does nothing when no countdown is stored; otherwise it stops the countdown and any warning
	/// sound already playing.
	/// </summary>
	private void StopTimeRunningOutCoroutine()
	{
		if (_timeRunningOutCoroutine == null)
		{
			return;
		}

		StopCoroutine(_timeRunningOutCoroutine);
		MasterAudio.StopAllOfSound(AudioBank.Instance.TimeRunningOut);
		_timeRunningOutCoroutine = null;
	}

	/// <summary>
	/// The wait is counted from per-frame deltas, and the sound starts after three quarters of the
	/// turn time; for example, a 20 s turn plays it after about 15 s.
	/// </summary>
	private IEnumerator PlayTimeRunningOut(float aTurnTime)
	{
		float _playTimeRunningOutAfter = aTurnTime * 3 / 4;
		while (_playTimeRunningOutAfter > 0)
		{
			_playTimeRunningOutAfter -= Time.deltaTime;
			yield return null;
		}

		MasterAudio.PlaySoundAndForget(AudioBank.Instance.TimeRunningOut);
		yield return null;
	}

	/// <summary>
	/// For example, other max 400, own bet 100 and 250 chips left give 300, capped to 250.
	/// </summary>
	public void HandlePreSelectedButtonData(long aOtherMaxBetAmount, long aOwnBetAmount, long aOwnChipsLeftOnTableAmount)
	{
		Debug.LogFormat("OwnPlayerButtonsView::HandlePreSelectedButtonData - OtherMaxBetAmount: {0}, OwnBetAmount: {1}, OwnChipsLeftOnTableAmount: {2}",
			Debug.cat.Normal, aOtherMaxBetAmount, aOwnBetAmount, aOwnChipsLeftOnTableAmount);

		_manuallyCalculatedCallAmount = aOtherMaxBetAmount - aOwnBetAmount;
		_manuallyCalculatedCallAmount = Math.Min(_manuallyCalculatedCallAmount, aOwnChipsLeftOnTableAmount);

		// Before hands are dealt or after a fold, the call button is hidden and any pre-selection
		// is cleared.
		if (!_playerActive)
		{
			_ownPlayerUIMapping.ownPlayerButtonsView.CallAmount = 0;
			_ownPlayerUIMapping.ownPlayerButtonsView.CallButtonVisible = false;
			_ownPlayerUIMapping.ownPlayerButtonsView.UnSelectPreSelectedButton();
			_ownPlayerUIMapping.ownPlayerButtonsView.UpdateLayout();
			return;
		}

		_ownPlayerUIMapping.ownPlayerButtonsView.CallAmount = _manuallyCalculatedCallAmount;
		_ownPlayerUIMapping.ownPlayerButtonsView.CallButtonVisible = _manuallyCalculatedCallAmount > 0;

		// For example, a call pre-selected at 200 is dropped when a raise lifts the call amount to
		// 300, so it is never kept for more than the accepted amount.
		if (_manuallyCalculatedCallAmount > _lastAcceptedPreSelectedCallAmount && _ownPlayerUIMapping.ownPlayerButtonsView.PreSelectedButton == _ownPlayerUIMapping.ownPlayerButtonsView.CallButton)
		{
			_ownPlayerUIMapping.ownPlayerButtonsView.UnSelectPreSelectedButton();
		}

		_ownPlayerUIMapping.ownPlayerButtonsView.UpdateLayout();
	}

	/// <summary>
	/// Only the call button records an accepted amount, which is the call amount shown when it was
	/// pre-selected.
	/// </summary>
	private void OnTurnButtonPreSelected(PlayerActionButtonView aButton)
	{
		Debug.LogFormat("OwnPlayerButtonsView::OnTurnButtonPreSelected - button: {0}", Debug.cat.Normal, aButton.name);
		if (aButton == _ownPlayerUIMapping.ownPlayerButtonsView.CallButton)
		{
			_lastAcceptedPreSelectedCallAmount = _manuallyCalculatedCallAmount;
		}
	}

	private void OnRaiseSliderValueChanged()
	{
		UpdateRaiseButtonAmount();
	}

	/// <summary>
	/// Touching the slider while the raise button is Active moves it to Confirm. In Confirm, the
	/// raise button tab follows the slider value, and in any other state nothing changes.
	/// </summary>
	private void UpdateRaiseButtonAmount()
	{
		if (_ownPlayerUIMapping.raiseSliderView.RaiseSliderTouched && _ownPlayerUIMapping.ownPlayerButtonsView.RaiseState == OwnPlayerButtonsView.RaiseButtonState.Active)
		{
			_ownPlayerUIMapping.ownPlayerButtonsView.RaiseState = OwnPlayerButtonsView.RaiseButtonState.Confirm;
			_ownPlayerUIMapping.ownPlayerButtonsView.UpdateLayout();
		}

		if (_ownPlayerUIMapping.ownPlayerButtonsView.RaiseState == OwnPlayerButtonsView.RaiseButtonState.Confirm)
		{
			_ownPlayerUIMapping.ownPlayerButtonsView.RaiseButton.UpdateTabAmount(_ownPlayerUIMapping.raiseSliderView.Value);
		}
	}

	/// <summary>
	/// Fortune data is always passed as null from here. The raise button needs two clicks: the
	/// first, in Active state, switches to Confirm and shows the slider value, and the second bets
	/// that value.
	/// </summary>
	private void OnDoTurnButtonAction(PlayerActionButtonView aButton)
	{
		UnityEngine.Debug.Log("OnDoTurnButtonAction", aButton);

		List<FortuneItemsCount> fortuneData = null;
		if (aButton == _ownPlayerUIMapping.ownPlayerButtonsView.FoldButton)
		{
			PokerIQLogic.Instance.RoundController.Fold();
		}
		else if (aButton == _ownPlayerUIMapping.ownPlayerButtonsView.CheckButton)
		{
			PokerIQLogic.Instance.RoundController.Bet(0, fortuneData);
		}
		else if (aButton == _ownPlayerUIMapping.ownPlayerButtonsView.CallButton)
		{
			PokerIQLogic.Instance.RoundController.Bet(_ownPlayerUIMapping.ownPlayerButtonsView.CallAmount, fortuneData);
		}
		else if (aButton == _ownPlayerUIMapping.ownPlayerButtonsView.RaiseButton && _ownPlayerUIMapping.ownPlayerButtonsView.RaiseState == OwnPlayerButtonsView.RaiseButtonState.Active)
		{
			_ownPlayerUIMapping.ownPlayerButtonsView.RaiseState = OwnPlayerButtonsView.RaiseButtonState.Confirm;
			_ownPlayerUIMapping.ownPlayerButtonsView.UpdateLayout();
			_ownPlayerUIMapping.ownPlayerButtonsView.RaiseButton.UpdateTabAmount(_ownPlayerUIMapping.raiseSliderView.Value);
		}
		else if (aButton == _ownPlayerUIMapping.ownPlayerButtonsView.RaiseButton && _ownPlayerUIMapping.ownPlayerButtonsView.RaiseState == OwnPlayerButtonsView.RaiseButtonState.Confirm)
		{
			PokerIQLogic.Instance.RoundController.Bet(_ownPlayerUIMapping.raiseSliderView.Value, fortuneData);
		}
	}

	/// <summary>
	/// Returns the target minus current size when it lies within [min, max], and 0 otherwise. With
	/// no raise available (min = max = 0), any positive difference gives 0.
	/// </summary>
	private long CalculateTargetRaiseAmount(long aCurrentPotSize, long aTargetPotSize, long aMinRaiseAmount, long aMaxRaiseAmount)
	{
		long raiseAmount = aTargetPotSize - aCurrentPotSize;

		if (raiseAmount > aMaxRaiseAmount)
		{
			return 0;
		}

		if (raiseAmount < aMinRaiseAmount)
		{
			return 0;
		}

		return raiseAmount;
	}

	/// <summary>
	/// Our own bet ends the turn display and clears both views for the next turn.
	/// </summary>
	public override void HandleBetEvent(long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime)
	{
		base.HandleBetEvent(aBetAmount, aFortuneItems, aIsRaise, aOutOfTime);
		_ownPlayerUIMapping.ownPlayerButtonsView.ResetLayout();
		_ownPlayerUIMapping.raiseSliderView.ResetLayout();
		_ownPlayerUIMapping.ownPlayerButtonsView.UpdateMyTurn(false);
	}

	/// <summary>
	/// Also marks the player inactive, so later pre-selected data hides the call button.
	/// </summary>
	public override void HandleFoldEvent(bool aOutOfTime)
	{
		UnityEngine.Debug.Log("HandleFoldEvent");
		base.HandleFoldEvent(aOutOfTime);
		_ownPlayerUIMapping.ownPlayerButtonsView.ResetLayout();
		_ownPlayerUIMapping.raiseSliderView.ResetLayout();
		_ownPlayerUIMapping.ownPlayerButtonsView.UpdateMyTurn(false);
		_playerActive = false;
	}

	/// <summary>
	/// Reveals the given cards at this player's seat order.
	/// </summary>
	public void HandleShowHandEvent(IList<Card> aCards)
	{
		UnityEngine.Debug.Log("HandleShowHandEvent");
		_playerUIMapping.dealCardsPlayerView.ShowCards(_playerUIMapping.playerOrder, aCards);
	}
}
