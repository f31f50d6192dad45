/*
 * Shows a connection error with its code and reason, and tells the player to restart. Init fills
 * the fields from ConnectionErrorParameters and subscribes to the authentication event. The dialog
 * removes itself only once authentication succeeds again, because its HideDialog does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionErrorDialog : AbstractPokerDialog
{
    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.ConnectionError; } }

	[Header("UI Elements")]
	public Text ContentText;
	public Text ErrorCodeField;
	public Text ErrorReasonField;
	public GameObject ReloadButton;

    /// <summary>
    /// Opens the quit confirmation, forced on top of this dialog, on every device type.
    /// </summary>
    public void ReloadButtonClicked()
    {
        if (MasterUIController.Device == MasterUIController.Devices.WEBGL)
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmQuitGame, new PokerDialogParameters(), true);
        else
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmQuitGame, new PokerDialogParameters(), true);
    }

    /// <summary>
    /// Ignores false. On the first successful authentication it unsubscribes and dismisses the
    /// dialog.
    /// </summary>
    void HandleAuthenticatedEvent(bool authenticated)
    {
		if (authenticated) {
            PokerIQLogic.Instance.IQFront.authenticationModel.AuthenticatedEvent -= HandleAuthenticatedEvent;
			DismissDialog ();
		}
	}
  
	/// <summary>
	/// Left empty, so HideDialog calls from buttons or callers do not close this dialog; only
	/// DismissDialog in the authentication handler does.
	/// </summary>
	public override void HideDialog()
    {
    }

    /// <summary>
    /// The content text and hidden reload button are fixed here; the parameters' message texts and
    /// reload flag are not used by this method.
    /// </summary>
    public override void Init(PokerDialogParameters aParams = null)
    {
		base.Init (aParams);

		ConnectionErrorParameters parameters = (ConnectionErrorParameters)aParams;

		ContentText.text = "PLEASE RESTART THE APP";
		ReloadButton.SetActive (false);

		ErrorCodeField.text = "CODE: " + parameters.OriginalCode;
		ErrorReasonField.text = "REASON: " + parameters.OriginalReason;

		PokerIQLogic.Instance.IQFront.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
	}
}
