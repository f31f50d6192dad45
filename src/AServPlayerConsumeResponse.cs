/*
 * Names the user, player index and item id of a consume.
 */
using IQ;

public class AServPlayerConsumeResponse : AServData
{
    public int userid;
    public int playerindex;
    public int itemid;
}
