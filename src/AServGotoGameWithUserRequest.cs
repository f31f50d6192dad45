/*
 * Names a user to join and an integer player location.
 */
using IQ;

public class AServGotoGameWithUserRequest : AServData
{
    public int userid;
    public int playerlocation;
}
