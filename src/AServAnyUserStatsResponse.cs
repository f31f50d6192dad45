/*
 * Holds another user's statistics: a success flag, the user id, and a nested Stats record with
 * balances, fortune items, best hand, play counts and highest wealth status.
 */
using System.Collections.Generic;
using IQ;

public class AServAnyUserStatsResponse : AServData
{
    public int userid;
    public bool success;
    public Stats stats;

    public class Stats
    {
        public long chips;
        public long gold;
        public long totalgoldvalue;
        public long totalfortunevalue;
        public List<FortuneItem> fortuneitems;
        public BestHand besthand;
        public int handsplayed;
        public int handswon;
        public long biggestpotwon;
        public int profileviewcount;
        public int highestwealthstatus;
        public int highestwealthstatusstars;
    }

    /// <summary>
    /// Each fortune item pairs an integer id with an integer amount.
    /// </summary>
    public class FortuneItem
    {
        public int id;
        public int amount;
    }
}
