/*
 * Carries a list of FriendState entries, each giving a user's online flag, location, table and
 * table privacy level.
 */
using System.Collections.Generic;
using IQ;

public class AServFriendStatesResponse : AServData
{
    public List<FriendState> list;
}

public class FriendState
{
    public int userid;
    public bool online;
    public int locationid;
    public int tableid;

    public TablePrivacyLevel tableprivacylevel;
}
