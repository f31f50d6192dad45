/*
 * Confirms that the player wants to leave a running game. Init stores the
 * ConfirmLeaveActiveGameParameters passed in, and the confirm click routes on its action to leave
 * the room, stand up, or move to another player's game. Either button closes the dialog.
 */
using UnityEngine;

public class ConfirmLeaveActiveGameDialog : AbstractPokerDialog
{
    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.ConfirmLeaveActiveGame; } }

    ConfirmLeaveActiveGameParameters dialogParameters;

    /// <summary>
    /// For GoingToOtherGame the target player id comes from the parameters. That id is -1 unless
    /// the id constructor was used.
    /// </summary>
    public void ConfirmButtonClicked()
    {
        ConfirmLeaveActiveGameParameters.PlayerAction action = dialogParameters.getPlayerAction();
        switch (action) {
            case ConfirmLeaveActiveGameParameters.PlayerAction.ExitingRoomToLobby:
                PokerIQLogic.Instance.GameController.LeaveGame(); // Leaves the game and the room.
                break;

            case ConfirmLeaveActiveGameParameters.PlayerAction.StandingUpFromTable:
                PokerIQLogic.Instance.GameController.StandUp();
                break;

            case ConfirmLeaveActiveGameParameters.PlayerAction.GoingToOtherGame:
                int playerIDwhosGameToJoin = dialogParameters.getPlayerIDwhosGameToJoin();
                PokerIQLogic.Instance.GameController.GotoGameWithUser(playerIDwhosGameToJoin); // Handles leaving the game and the room handles restarting client.
                break;
        }
        // Runs after whichever action was taken. An action outside the three cases only closes the
        // dialog.
        HideDialog();
    }

    public void CloseButtonClicked()
    {
        HideDialog();
    }

    public override void Init(PokerDialogParameters aParams = null)
    {
        base.Init(aParams);

        // The cast throws if another parameters type is passed. A null argument leaves
        // dialogParameters null, and ConfirmButtonClicked would then throw.
        dialogParameters = (ConfirmLeaveActiveGameParameters)aParams;
    }
}
