/*
 * Player UI controller that leaves most events to PlayerUIControllerBase, forwarding them
 * unchanged. Its own behaviour is unhooking the turn timer from turn actions after setup, clearing
 * the avatar and timer on removal, and revealing cards on a show-hand event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OtherPlayerUIController : PlayerUIControllerBase, IPlayerUIController
{
    #region IPlayerUIController

    public override void AddPlayer(Player aPlayer, PlayerUIMapping aPlayerUIMapping, long aChips)
    {
        base.AddPlayer(aPlayer, aPlayerUIMapping, aChips);

        // Runs after base setup and removes the turn timer view's handler from TurnActionTaken, so
        // turn actions fired elsewhere in the UI no longer reach this seat's timer view.
        UIEventManager.Instance.TurnActionTaken -= _playerUIMapping.turnTimeView.HandleTurnActionTaken;
    }

    public override void RemovePlayer()
    {
        Debug.Log("OtherPlayerUIController::RemovePlayer");

        // After base removal, the avatar layout is reset and any running turn timer animation is
        // stopped, so the seat shows no leftover state.
        base.RemovePlayer();
        _playerUIMapping.userAvatarView.ResetLayout();
        _playerUIMapping.turnTimeView.StopTurnTimeAnimation();
    }

    public override void HandleRoundStartedEvent(string aRoundID, int aDealerIndex)
    {
        base.HandleRoundStartedEvent(aRoundID, aDealerIndex);
    }

    public override void HandlePayBlindsEvent(long aAmount, bool aBig, bool aFirstRound)
    {
        base.HandlePayBlindsEvent(aAmount, aBig, aFirstRound);
    }

    public override void HandlePlayerChipsUpdatedEvent(long aAmount)
    {
        base.HandlePlayerChipsUpdatedEvent(aAmount);
    }

    public override void DealTableCard()
    {
        base.DealTableCard();
    }

    public override void HandleTurnEvent(float aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, IList<long> aSuggestedRaiseBets)
    {
        base.HandleTurnEvent(aSeconds, aMinBet, aMaxBet, aMaxFortuneBet, aSuggestedRaiseBets);
    }

    public override void HandleBetEvent(long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime)
    {
        base.HandleBetEvent(aBetAmount, aFortuneItems, aIsRaise, aOutOfTime);
    }

    public override void HandleFoldEvent(bool aOutOfTime)
    {
        Debug.Log("HandleFoldEvent");
        base.HandleFoldEvent(aOutOfTime);
    }

    public void HandleShowHandEvent(IList<Card> aCards)
    {
        Debug.Log("HandleShowHandEvent");
        // Cards are revealed at this player's playerOrder position in the deal view.
        _playerUIMapping.dealCardsPlayerView.ShowCards(_playerUIMapping.playerOrder, aCards);
    }    
    #endregion
}
