/// <summary>
/// Holds one game's settings: level, seat count, big blind, rake and its cap, turn limit, location,
/// creator and privacy.
/// </summary>
public class AServGameInfoResponse : IQ.AServData
{
    public int gameid;
    public int level;
    public int maxplayercount;
    public int bigblind;
    public float rake;
    public int rakemax;
    public int turntimelimit;
    public int playerlocation;
    public int tablecreatorid;
    public TablePrivacyLevel tableprivacylevel;
}
