/// <summary>
/// Carries the sub-panel that SocialMenuDialog.Init should open.
/// </summary>
public class SocialMenuParameters : PokerDialogParameters 
{
    public SocialMenuDialog.SubMenu SubMenu;
}
