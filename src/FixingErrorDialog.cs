/*
 * Declares the FixingError dialog type, which a dimmer tap does not dismiss, and adds nothing to
 * the base initialisation.
 */
using UnityEngine;

public class FixingErrorDialog : AbstractPokerDialog {
    //
    // Public Properties
    //
    public override DialogUIControllerActual.DialogsAvailable DialogType {
        get {
            return DialogUIControllerActual.DialogsAvailable.FixingError;
        }
    }
    //
    // Required Interface Functions
    //
    public override void Init(PokerDialogParameters aParams = null) {
        base.Init(aParams);
    }
}
