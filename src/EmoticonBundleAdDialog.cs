/*
 * Advertises an emoticon bundle. The get-it-now button hides this dialog and requests the Shop
 * dialog; the close button only hides it.
 */
using UnityEngine;

public class EmoticonBundleAdDialog : AbstractPokerDialog
{
    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.EmoticonBundleAd;
        }
    }
	
	
	public void GetItNowButtonClicked() 
    {
        // ClickGuard gates repeated taps; when the check fails, the click does nothing.
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.ClaimGiftsClaimAll, 1))
            return;

        HideDialog();
        // The Shop request goes through DialogManager as a normal, non-forced dialog.
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop);
    }

    public void CloseButtonClicked()
    {
        HideDialog();
    }
	
	
	
	 
    public override void Init(PokerDialogParameters aParams = null) {
        base.Init(aParams);
    }
}
