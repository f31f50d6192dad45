/*
 * Record for a player location whose ToString shows both the numeric id and its enum name.
 */
using System;

public class PlayerLocation
{
	public Location id;
	public string name;
	public string country;
	public int handlimit;

	public override string ToString()
	{
		// Enum.GetName returns null for a value not defined in Location, so that part prints
		// empty.
		return String.Format("[PlayerLocation] {0}, {1} (id:{2}/{3})]", name, country, id, Enum.GetName(typeof(Location), id));
	}

}
