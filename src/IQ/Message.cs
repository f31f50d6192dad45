namespace IQ
{
    /// <summary>
    /// Base of every message sent to or received from the servers.
    /// </summary>
    public class Message
    {
    }
}
