/// <summary>
/// Base log entry that records which LogType kind it is; the type is fixed at construction.
/// </summary>
public class LogEntry
{
    public enum LogType
    {
        TableCards,
        Player,
        UserAction,
        DealCards,
        Pot,
        PlayerCards,
        Win
    };

    public LogEntry(LogType aType)
    {
        _type = aType;
    }

    public LogType Type
    {
        get { return _type; }
    }

    LogType _type;
}
