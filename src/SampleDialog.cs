using UnityEngine;

/// <summary>
/// Sample dialog that shows how we could extend to pass parameters to the dialog as init and have it set the UI content.
///
/// Note that you might never want to make any more parameters than DialogType and a public static method to call to
/// open the dialog, depending on situations and details of your dialog.
/// </summary>
public class SampleDialog : AbstractPokerDialog
{
	/// <summary>
	/// Returns None until a dedicated entry exists in DialogsAvailable.
	/// </summary>
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get
		{
			//Create a new enum in DialogUIControllerActual enum to make an association with dialog you're creating
			return DialogUIControllerActual.DialogsAvailable.None;
		}
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
		// The cast below throws InvalidCastException unless the opener passed SampleParameters; a
		// null aParams casts to null.
		base.Init(aParams);
		//Code to handle show of dialog goes here!
		var p = (SampleParameters)aParams;

		//Use param(s) to set content of this dialogs content area or to do other things.
	}
}
