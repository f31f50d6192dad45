/// <summary>
/// Button kinds whose names are the labels of the dialogs' buttons.
/// </summary>
public class UIButton
{
    public enum ButtonType
    {
        OK
    }
}
