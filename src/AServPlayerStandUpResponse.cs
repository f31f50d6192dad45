/*
 * Carries only the index of the player who stood up.
 */
using IQ;

public class AServPlayerStandUpResponse : AServData
{
    public int index;
}
