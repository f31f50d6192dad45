/// <summary>
/// Actions a seat can put chips in with; chip stacks and their labels show the last one.
/// </summary>
public class PlayerActions
{
    public enum PlayerAction
    {
        Blind,
        Call,
        Check,
        Raise
    }
}
