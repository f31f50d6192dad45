/*
 * Welcome dialog. Any close, from the start button or elsewhere, sends CLOSE to the close callback
 * and opens the shop dialog before hiding.
 */
using UnityEngine;

public class WelcomeDialog : AbstractPokerDialog
{
	public override DialogUIControllerActual.DialogsAvailable DialogType => DialogUIControllerActual.DialogsAvailable.Welcome;

	public void StartButtonClicked()
	{
		HideDialog();
	}

	public override void HideDialog()
	{
		// Skipped while animating, so repeated clicks during an animation neither notify again nor
		// open the shop again.
		if (!Animating)
		{
			if (_dialogClosedNotifyAction != null)
			{
				_dialogClosedNotifyAction(PokerDialogParameters.CloseReason.CLOSE);
			}
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop);
			base.HideDialog();
		}
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);
	}
}
