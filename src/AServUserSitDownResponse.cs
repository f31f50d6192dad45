/*
 * Names the player id, seat index and chips of a sit-down.
 */
using IQ;

public class AServUserSitDownResponse : AServData
{
    public int playerid;
    public int index;
    public long chips;
}
