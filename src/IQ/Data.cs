namespace IQ
{
    /// <summary>
    /// Base of every payload sent to or received from the servers.
    /// </summary>
    public class Data
    {
    }
}
