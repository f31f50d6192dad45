/*
 * Pairs a player index with a long wealth amount.
 */
using System;
using IQ;

[Serializable]
public class AServWealthResponse : AServData
{
    public int                      index; //player
    public long                     amount; //chips only
}
