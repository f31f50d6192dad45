/*
 * Binds a dialog to the ServerRestartWarning entry of DialogsAvailable and hides it when its close
 * button is clicked. Setup from parameters in Init is left entirely to AbstractPokerDialog, and
 * the class keeps no state of its own.
 */
using UnityEngine;

/// <summary>
/// Represents the dialog warning the player about an upcoming server restart.
/// </summary>
public class ServerRestartWarningDialog : AbstractPokerDialog
{
	//===============================================================================
	
	public ServerRestartWarningDialog()
		: base()
	{
	}
	
	//===============================================================================
	
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get { return DialogUIControllerActual.DialogsAvailable.ServerRestartWarning; }
	}
	
	//===============================================================================
	
	public void CloseButtonClicked()
	{
		// Hiding goes through the base class; no callback or parameter is handled here.
		HideDialog();
	}
	
	//===============================================================================
	
	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);
	}
	
	//===============================================================================
} // end public class ServerRestartWarningDialog
