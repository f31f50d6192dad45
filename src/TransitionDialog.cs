using UnityEngine;
using UnityEngine.UI;

// Transition dialog class for the generic transition dialog

public class TransitionDialog : AbstractPokerDialog
{
	// METHODS
	// Interface methods
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get { return DialogUIControllerActual.DialogsAvailable.Transition; }
	}

	// Overridden methods

	private void FadeBackground(float aAlpha)
	{
		BackgroundGroup.alpha = aAlpha;
	}

	private void HideCleanup()
	{
		DismissDialog();
	}
	
	// Called when the dialog must be displayed
	public override void ShowDialog()
	{
		// ShowDialog does not call the base method; the only thing it does is fade the background
		// group from 0 to 1 in 0.25 s.
		LeanTween.value(BackgroundImage.gameObject, FadeBackground, 0.0f, 1.0f, 0.25f);
	}
	
	// Called when the dialog is about to be hidden
	public override void HideDialog()
	{
		// The fade-out begins at the current alpha, so hiding in the middle of a fade-in does not
		// jump. The dialog is dismissed only after the fade ends.
		LeanTween.value(BackgroundImage.gameObject, FadeBackground, BackgroundGroup.alpha, 0.0f, 0.25f).setOnComplete (HideCleanup);
	}

	// Called when the dialog is being initialised with parameters
	public override void Init(PokerDialogParameters aParams = null)
	{
		// Call the parent virtual method at the start of our own code
		base.Init(aParams);
	}

	// PROPERTIES
	// INTERFACE
	// UI ELEMENTS
	[Header("UI Elements")]
	public Image BackgroundImage;
	public CanvasGroup BackgroundGroup;
}
