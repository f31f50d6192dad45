/// <summary>
/// Loading screen with no state of its own beyond the base dialog.
/// </summary>
public class LoadingDialog : AbstractPokerDialog
{
    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.Loading;
        }
    }

    /// <summary>
    /// Inits all needed parameters for this dialog.
    /// </summary>
    /// <param name="aParams">The Dialog's parameters.</param>
    public override void Init(PokerDialogParameters aParams = null)
    {
        base.Init(aParams);
    }
}
