using UnityEngine;
using UnityEngine.UI;
using IQ;

// WealthStatusAd dialog class for the simple WealthStatusAd dialog

public class WealthStatusAdDialog : AbstractPokerDialog
{
	// METHODS
	// Interface methods
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get {return DialogUIControllerActual.DialogsAvailable.WealthStatusAd; }
	}

	// Event Handler methods
	public void WealthInfoClicked()
	{
		// Open the WealthInfo dialog
		DialogManager.ShowDialog (DialogUIControllerActual.DialogsAvailable.WealthStatusInfo, new WealthStatusInfoParameters(true, -1));
		
		// Close ourselves
		HideDialog ();
	}
	
	public void CloseButtonClicked()
	{
		// Close ourselves
		HideDialog ();
	}

	// Called when the dialog is being initialised with parameters
	public override void Init(PokerDialogParameters aParams = null)
	{
		// Call the parent virtual method at the start of our own code
		base.Init(aParams);

		// Avatar
		ProfilePictureCache.Instance.LoadProfilePictureToImage(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser(), PlayerAvatar);

		// Init the meters
		WealthRibbon.InitWithWealth (PokerIQLogic.Instance.PlayerModel.OwnChipsTotal);

		WealthFrame.InitWithWealth (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
	}

	// PROPERTIES
	// INTERFACE
	[Header("References")]
	public WealthStatusBackground WealthBackground;
	public WealthStatusRibbon WealthRibbon;
	public WealthStatusFrame WealthFrame;
	public Image PlayerAvatar;
}
