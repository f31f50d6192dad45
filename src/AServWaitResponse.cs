/*
 * Carries only a wait duration in seconds as an integer.
 */
using IQ;

public class AServWaitResponse : AServData
{
    public int seconds;
}
