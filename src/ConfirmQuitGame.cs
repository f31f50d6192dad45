/*
 * Asks the player to confirm quitting the application, and quits on confirm.
 */
using UnityEngine;

public class ConfirmQuitGame : AbstractPokerDialog
{
    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.ConfirmQuitGame; } }

    public void ConfirmButtonClicked()
    {
        Application.Quit();
        // Still runs when Application.Quit does not end the process, as in the Unity Editor, so
        // the dialog closes there too.
        HideDialog();
    }

    public void CloseButtonClicked()
    {
        HideDialog();
    }

    public override void Init(PokerDialogParameters aParams = null)
    {
        base.Init(aParams);
    }
}
