/*
 * Carries a round id string and the dealer's seat index.
 */
using IQ;

public class AServRoundStartResponse : AServData
{
    public string                   roundid;
    public int                      dealer; // of seat index
}
