/// <summary>
/// Holds a chip shortfall amount together with a count of seconds.
/// </summary>
public class NotEnoughChipsData
{
    public long chipsNeeded;
    public int seconds;
}
