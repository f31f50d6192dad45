/*
 * Holds the leave action chosen for the confirm-leave dialog. When that action is joining another
 * game, it also holds the player whose game to join. Values are set only in the constructors and
 * read through getters.
 */
using System;
using UnityEngine;

public class ConfirmLeaveActiveGameParameters : PokerDialogParameters{

    public enum PlayerAction {
        ExitingRoomToLobby,
        StandingUpFromTable,
        GoingToOtherGame
    }
    private PlayerAction playerAction;

    private int                         joiningPlayerID;

    /// <summary>
    /// Sets joiningPlayerID to -1, meaning no target player.
    /// </summary>
    public ConfirmLeaveActiveGameParameters(PlayerAction playerAction, Action<CloseReason> aDialogClosedNotify = null)
        : base(aDialogClosedNotify)
    {
        this.playerAction = playerAction;
        this.joiningPlayerID = -1;
    }

    /// <summary>
    /// Passing a player id always selects GoingToOtherGame.
    /// </summary>
    public ConfirmLeaveActiveGameParameters(int aPlayerID, Action<CloseReason> aDialogClosedNotify = null)
        : base(aDialogClosedNotify)
    {
        this.playerAction = PlayerAction.GoingToOtherGame;
        this.joiningPlayerID = aPlayerID;
    }

    public PlayerAction getPlayerAction()
    {
        return playerAction;
    }

    public int getPlayerIDwhosGameToJoin()
    {
        return joiningPlayerID;
    }
}
