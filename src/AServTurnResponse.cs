/*
 * Describes a turn: the acting player index, a seconds count, min and max bets, a max fortune bet,
 * allowed raise amounts and a turnmessageid like the one bet and fold requests carry.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServTurnResponse : AServData
{
    public int                      index; // of player
    public int                      seconds;
    public long                     minbet;
    public long                     maxbet;
    public long                     maxfortunebet;
    public List<long>               raisebets;
	public int						turnmessageid;
}
