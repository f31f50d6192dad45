/*
 * Drives the table's back-to-lobby and stand-up buttons. Both clicks go through ClickGuard first.
 * A spectator or a player not active in the current round then leaves or stands up at once, and
 * anyone else gets the leave-confirmation dialog with the matching action. The stand-up button is
 * shown only while the game model reports an own slot of zero or above.
 */
using UnityEngine;
using SELRANEX;

public class ControlButtonsView : MonoBehaviour {

    public GameObject backToLobbyButton;
    public GameObject standUpButton;
    // Use this for initialization
    void Start ()
    {
        backToLobbyButton.SetActive(true);
        standUpButton.SetActive(false);
        // Subscribed in Start and removed in OnDestroy; the stand-up button stays hidden until the
        // first slot change arrives.
        PokerIQLogic.Instance.GameModel.OwnSlotChangedEvent += OwnSlotChanged;
    }

    public void OnBackToLobbyButtonClicked()
    {
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.GameUILobby, 1.0f)) return;

        if (PokerIQLogic.Instance.GameModel.IsSpectating == true)
        {
            PokerIQLogic.Instance.GameController.LeaveGame();
        }
        else if (PokerIQLogic.Instance.GameModel.IsActivePlayerInThisRound == false)
        {
            PokerIQLogic.Instance.GameController.LeaveGame();
        }
        else
        {
            ConfirmLeaveActiveGameParameters parameters = new ConfirmLeaveActiveGameParameters(ConfirmLeaveActiveGameParameters.PlayerAction.ExitingRoomToLobby);
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmLeaveActiveGame, parameters);
        }
    }

    public void OnStandUpButtonClicked()
    {
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.GameUIStandUp, 1.0f)) return;

        if (PokerIQLogic.Instance.GameModel.IsSpectating == true)
        {
            // A spectator has no seat to leave, so the click only hides the button.
            standUpButton.SetActive(false);
        }
        else if (PokerIQLogic.Instance.GameModel.IsActivePlayerInThisRound == false)
        {
            PokerIQLogic.Instance.GameController.StandUp();
        }
        else
        {
            ConfirmLeaveActiveGameParameters parameters = new ConfirmLeaveActiveGameParameters(ConfirmLeaveActiveGameParameters.PlayerAction.StandingUpFromTable);
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmLeaveActiveGame, parameters);
        }
    }

    private void OwnSlotChanged(int ownSlot)
    {
        // A negative slot hides the button, and 0 or higher shows it.
        standUpButton.SetActive(ownSlot >= 0);
    }

    private void OnDestroy()
    {
        PokerIQLogic.Instance.GameModel.OwnSlotChangedEvent -= OwnSlotChanged;
    }
}
