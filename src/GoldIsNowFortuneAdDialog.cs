/*
 * Announcement dialog for the GoldIsNowFortuneAd type; its only action is the OK button, which
 * hides it.
 */
using UnityEngine;

public class GoldIsNowFortuneAdDialog : AbstractPokerDialog
{
    //
    // Public Properties
    //
    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.GoldIsNowFortuneAd;
        }
    }

    //
    // Public Methods
    //
    public void OKButtonClicked()
    {
        HideDialog();
    }

    //
    // Required Interface Functions
    //
    public override void Init(PokerDialogParameters aParams = null) {
        base.Init(aParams);
    }
}
