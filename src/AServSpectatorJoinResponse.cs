/*
 * Carries the single Player who joined as a spectator.
 */
using IQ;

public class AServSpectatorJoinResponse : AServData
{
    public Player user;
}
