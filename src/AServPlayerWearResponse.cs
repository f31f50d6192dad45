/*
 * Names the user, player index and item id being worn.
 */
using IQ;

public class AServPlayerWearResponse : AServData
{
    public int userid;
    public int playerindex;
    public int itemid;
}
