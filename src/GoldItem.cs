using System;

/// <summary>
/// Gold reward item, paid as both gold and chips.
/// </summary>
public class GoldItem
{
	public enum Type : int
	{
		Mundane = 1,
		Rare 	= 2,
		Exclusive = 3,
		Unique = 4
	}

	/* Example json from server:
	*  "type": 3,
	*  "id": 2,
	*  "goldvalue": 25,
	*  "chipvalue": 900000000,
	*  "spawnlocation": 3,
	*  "name": "Gold coins",
	*  "assetname": "goldcoins",
	*  "description": ""
	*
	* **/
	
	public int id;

	public Type type;
	public Location spawnlocation;
	public int goldvalue;
	/// <summary>
	/// This is a long because chip values like 900000000 come close to the int limit.
	/// </summary>
	public long chipvalue;
	public string name;
	public string assetname;
	public string description;
}
