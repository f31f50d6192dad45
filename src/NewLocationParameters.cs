/// <summary>
/// Dialog parameters carrying the LobbyLocation that NewLocationDialog announces.
/// </summary>
public class NewLocationParameters : PokerDialogParameters
{
    public LobbyLocation Location;

    public NewLocationParameters() : base(null)
    {
    }
}
