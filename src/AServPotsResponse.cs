/*
 * Describes the main pot (amount, a FreeSpawn of gold and fortune item ids, fortune item counts)
 * and side pots, each with player indexes and an amount.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class SidePot
{
	public List<int>				indexes;
	public long						amount;
}

public class MainPot
{
	public long						amount;
    public FreeSpawn				freespawn;
    public List<FortuneItemsCount>	potfortuneitems;
}

public class FreeSpawn
{
    public int						golditem;
	public int						fortuneitem;
}

[Serializable]
public class AServPotsResponse : AServData
{
	public MainPot					main;
	public List<SidePot>			side;
}
