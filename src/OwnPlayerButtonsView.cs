/*
 * Drives the local player's fold, check or call, and raise buttons, plus the preset raise-amount
 * buttons. Callers set the public state fields, and UpdateLayout turns them into enablement,
 * visibility, labels and preselection. Out of turn, clicking a preselectable button toggles it as
 * preselected, and DoPossiblePreSelectedAction later replays it. In turn, a click goes to
 * ButtonClickedAction and ends the turn, except a raise click while RaiseState is not Confirm. A
 * countdown, a turn action from another UI element, or a negative own slot also end or reset the
 * turn.
 */
using UnityEngine;
using System.Collections;
using System;

public class OwnPlayerButtonsView : MonoBehaviour
{
    /// <summary>
    /// Inactive disables the raise button; Active and Confirm enable it, and Confirm also relabels
    /// it CONFIRM.
    /// </summary>
    public enum RaiseButtonState
    {
        Inactive,
        Active,
        Confirm
    }

    public Action<PlayerActionButtonView> ButtonClickedAction;
    public Action<PlayerActionButtonView> ButtonPreSelectedAction;

    public PlayerActionButtonView FoldButton;
    public PlayerActionButtonView CheckButton;
    public PlayerActionButtonView CallButton;
    public PlayerActionButtonView RaiseButton;

    public bool CallButtonVisible;
    public RaiseButtonState RaiseState;
    public long CallAmount;
    public bool MyTurn;

    public GameObject RaiseQuarterPotButton;
    public GameObject RaiseHalfPotButton;
    public GameObject RaiseFullPotButton;
    public GameObject RaiseDoublePotButton;
    public GameObject RaiseAllInButton;

    public long RaiseQuarterPotAmount;
    public long RaiseHalfPotAmount;
    public long RaiseFullPotAmount;
    public long RaiseDoublePotAmount;
    public long RaiseAllInAmount;

    /// <summary>
    /// Null when nothing is preselected; UpdateLayout clears it when it names the hidden one of
    /// check and call.
    /// </summary>
    public PlayerActionButtonView PreSelectedButton = null;

    #region Mono
    void Start()
    {
        ResetLayout();
        // Both singletons must exist by Start, and these subscriptions are removed again in
        // OnDestroy.
        PokerIQLogic.Instance.GameModel.OwnSlotChangedEvent += OwnSlotChanged;
        UIEventManager.Instance.TurnActionTaken += HandleTurnActionTaken;
    }

    void OnDestroy()
    {
        PokerIQLogic.Instance.GameModel.OwnSlotChangedEvent -= OwnSlotChanged;
        UIEventManager.Instance.TurnActionTaken -= HandleTurnActionTaken;
    }
    #endregion

    #region Events
    void HandleTurnActionTaken(UIEventManager.UIElements aUIElement)
    {
        // Actions fired by this view itself are ignored, because its own click path has already
        // ended the turn.
        if (aUIElement == UIEventManager.UIElements.OwnPlayerButtons)
        {
            return;
        }

        // Any other UI element taking the turn action stops the countdown and ends this view's
        // turn.
        if (_turnCountdownCoroutine != null)
        {
            StopCoroutine(_turnCountdownCoroutine);
        }

        if (MyTurn)
        {
            UpdateMyTurn(false);
        }
    }
    #endregion

    #region BUTTON EVENTS
    public void Check()
    {
        HandleActionButtonClicked(CheckButton);
    }

    public void Fold()
    {
        HandleActionButtonClicked(FoldButton);
    }

    public void Call()
    {
        HandleActionButtonClicked(CallButton);
    }

    public void Raise()
    {
        HandleActionButtonClicked(RaiseButton);
    }

    public void OnRaiseQuarterPotClick()
    {
        Debug.Log("OnRaiseQuarterPotClick");
        // Preset raises bet directly through the round controller, without ButtonClickedAction and
        // without changing MyTurn.
        PokerIQLogic.Instance.RoundController.Bet(RaiseQuarterPotAmount);
    }

    public void OnRaiseHalfPotClick()
    {
        Debug.Log("OnRaiseHalfPotClick");
        PokerIQLogic.Instance.RoundController.Bet(RaiseHalfPotAmount);
    }

    public void OnRaiseFullPotClick()
    {
        Debug.Log("OnRaiseFullPotClick");
        PokerIQLogic.Instance.RoundController.Bet(RaiseFullPotAmount);
    }

    public void OnRaiseDoublePotClick()
    {
        Debug.Log("OnRaiseDoublePotClick");
        PokerIQLogic.Instance.RoundController.Bet(RaiseDoublePotAmount);
    }

    public void OnRaiseAllInClick()
    {
        Debug.Log("OnRaiseAllInClick");
        PokerIQLogic.Instance.RoundController.Bet(RaiseAllInAmount);
    }
    #endregion

    #region Internal 
    void HandleActionButtonClicked(PlayerActionButtonView aButton)
    {
        SELRANEX.Debug.LogDebugFormat("HandleActionButtonClicked {0}, MyTurn: {1}, CanBeChecked: {2}", aButton.name, MyTurn, aButton.CanBePreSelected);
        if (!MyTurn)
        {
            // Out of turn, only preselectable buttons react, and clicking the button that is
            // already preselected clears the preselection.
            if (aButton.CanBePreSelected)
            {
                UpdatePreSelectedButton(aButton);

                // If the button remains pre-selected after the update, invoke ButtonPreSelectedAction.
                if (PreSelectedButton == aButton && ButtonPreSelectedAction != null)
                    ButtonPreSelectedAction(aButton);
            }
            else
            {
                Debug.LogWarning("Ignoring click to this button out of turn: " + aButton.ToString(), aButton);
                return;
            }
        }
        else if (ButtonClickedAction != null)
        {
            // Captured before the callback runs, so the decision uses the raise state at click
            // time.
            bool confirming = (aButton == RaiseButton && RaiseState != RaiseButtonState.Confirm);
            ButtonClickedAction(aButton);

            if (confirming)
                return;

            UpdateMyTurn(false); // Disable after clicked
            // Tagged with this view, so its own HandleTurnActionTaken ignores the event while
            // other listeners learn the turn was used.
            UIEventManager.Instance.FireTurnActionTaken(UIEventManager.UIElements.OwnPlayerButtons);
        }
    }
    #endregion

    #region EXTERNALS
    public void DoPossiblePreSelectedAction()
    {
        SELRANEX.Debug.LogDebugFormat("DoPossiblePreSelectedAction {0}", PreSelectedButton == null ? "none" : PreSelectedButton.name);
        // Fires the stored preselection as a real click, without changing MyTurn or clearing the
        // preselection.
        if (PreSelectedButton != null && ButtonClickedAction != null)
        {
            ButtonClickedAction(PreSelectedButton);
        }
    }

    void UpdatePreSelectedButton(PlayerActionButtonView aPreSelectedButton)
    {
        PreSelectedButton = aPreSelectedButton;
        // Toggle: if the clicked button already shows as preselected, the preselection is cleared
        // instead. Example: tap Fold once to preselect it, then tap it again to cancel.
        if (PreSelectedButton.PreSelected)
        {
            PreSelectedButton = null;
        }

        UpdateLayout();
    }

    public void UnSelectPreSelectedButton()
    {
        PreSelectedButton = null;
        UpdateLayout();
    }

    /// <summary>
    /// A turn time of 0 or less, as with the default -1, sets MyTurn without starting a countdown.
    /// </summary>
    public void UpdateMyTurn(bool aMyTurn, float aTurnTime = -1)
    {
        MyTurn = aMyTurn;
        UpdateLayout();

        if (MyTurn && aTurnTime > 0)
        {
            if (_turnCountdownCoroutine != null)
            {
                StopCoroutine(_turnCountdownCoroutine);
            }
            _turnCountdownCoroutine = TurnCountdown(aTurnTime);
            StartCoroutine(_turnCountdownCoroutine);
        }
    }
    #endregion

    [ContextMenu("UpdateLayout")]
    public void UpdateLayout()
    {
        // Check and call are never shown together, so a preselection on whichever one is hidden is
        // dropped. Example: Check is preselected, then a bet sets CallButtonVisible, and the
        // preselection clears.
        if (CallButtonVisible && PreSelectedButton == CheckButton)
        {
            PreSelectedButton = null;
        }

        if (!CallButtonVisible && PreSelectedButton == CallButton)
        {
            PreSelectedButton = null;
        }


        FoldButton.UpdateEnabled(MyTurn);
        CheckButton.UpdateEnabled(MyTurn);
        CallButton.UpdateEnabled(MyTurn);
        RaiseButton.UpdateEnabled(RaiseState != RaiseButtonState.Inactive);

        CallButton.gameObject.SetActive(CallButtonVisible);
        CheckButton.gameObject.SetActive(!CallButtonVisible);

        CallButton.UpdateTabAmount(CallAmount);
        RaiseButton.UpdateTabAmount(0);
        RaiseButton.UpdateCustomText(RaiseState == RaiseButtonState.Confirm ? "CONFIRM" : "RAISE");

        FoldButton.UpdatePreSelected(PreSelectedButton == FoldButton);
        CheckButton.UpdatePreSelected(PreSelectedButton == CheckButton);
        CallButton.UpdatePreSelected(PreSelectedButton == CallButton);

        // Each preset raise button shows only when its amount is positive, and ResetLayout sets
        // all of these amounts to zero.
        RaiseQuarterPotButton.SetActive(RaiseQuarterPotAmount > 0);
        RaiseHalfPotButton.SetActive(RaiseHalfPotAmount > 0);
        RaiseFullPotButton.SetActive(RaiseFullPotAmount > 0);
        RaiseDoublePotButton.SetActive(RaiseDoublePotAmount > 0);
        RaiseAllInButton.SetActive(RaiseAllInAmount > 0);
    }

    [ContextMenu("ResetLayout")]
    public void ResetLayout()
    {
        PreSelectedButton = null;
        CallButtonVisible = false;
        RaiseState = RaiseButtonState.Inactive;
        CallAmount = 0;
        RaiseQuarterPotAmount = 0;
        RaiseHalfPotAmount = 0;
        RaiseFullPotAmount = 0;
        RaiseDoublePotAmount = 0;
        RaiseAllInAmount = 0;
        UpdateLayout();
    }

    private void OwnSlotChanged(int ownSlot)
    {
        // A negative slot clears all button state and ends the turn.
        if (ownSlot < 0)
        {
            ResetLayout();
            UpdateMyTurn(false);
        }
    }
    
    
    IEnumerator _turnCountdownCoroutine;

    IEnumerator TurnCountdown(float aTurnTime)
    {
        yield return new WaitForSeconds(aTurnTime);
        // Checked after the wait, because a click or another element may already have ended the
        // turn.
        if (MyTurn)
        {
            UpdateMyTurn(false);
        }
    }
}
