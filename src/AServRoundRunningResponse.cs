/*
 * Carries only the dealer's seat index for a running round.
 */
using IQ;

public class AServRoundRunningResponse : AServData
{
    public int                      dealer; // seat index
}
