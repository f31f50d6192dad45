/*
 * Carries three long chip counts: total, in game and in storage.
 */
using System;
using IQ;

[Serializable]
public class AServOwnChipsResponse : AServData
{
    public long                     total;
    public long                     ingame;
    public long                     instorage;
}
