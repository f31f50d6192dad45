using System;

public class Table : IComparable<Table> {
    public int tableid;
    public int level;
    public int averagepots;
    public int chipleaderchips;
    public int playercount;
    public int playermaxcount;
    public int spectatorcount;
    public bool havefriends;
    public int creatorid;
    public TablePrivacyLevel privacylevel;

    public override string ToString() {
        return String.Format ("[Table] ID: {0}, Level: {1}, Averagepots: {2}, Chipleaderchips: {3}, Players: {4}/{5} (spectators: {6}), Have friends: {7}",
                             tableid, level, averagepots, chipleaderchips, playercount, playermaxcount, spectatorcount, havefriends ? "yes" : "no");
    }

    /**
        Compares Table with another. Orders:
        1. if tableid < 0, it is higher
        2. if level < other.level, it is lower
        3. if playercount < other.playercount, it is lower
        4. otherwise by tableid
     */
    #region IComparable implementation
    public int CompareTo (Table another)
    {
        if (tableid < 0 && another.tableid >= 0)
            return 1;
        if (another.tableid < 0 && tableid >= 0)
            return -1;

        if (level < another.level) return -1;
        if (level > another.level) return 1;

        if (playercount < another.playercount) return -1;
        if (playercount > another.playercount) return 1;

        // Reached when two tables tie on level and player count and share the same side of the
        // negative-id split.
        return tableid.CompareTo(another.tableid); //one of the tables has to have a higher value...
    }
    #endregion
}
