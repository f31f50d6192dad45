/*
 * Holds one table level's settings as public fields: chip range, big blind, rake limits and turn
 * time, with a ToString for logging.
 */
using System;

public class Level
{
	public Level() {}

	public int id;
	public int tierid;
	public string typename;
	public string tiername;
	public string name;
	public long minchips;
	public long maxchips;
	public long bigblind;
	public float rake;
	public long rakemax;
	public int turntimelimit;

	public override string ToString()
	{
		// Prints only tier, name, ids, chip range and big blind; typename, rake, rakemax and
		// turntimelimit are left out.
		return String.Format("[Level {0} {1} (id:{2}/tierid:{3}), chips {4}-{5}, blind {6}]", tiername, name, id, tierid, minchips, maxchips, bigblind);
	}
}
