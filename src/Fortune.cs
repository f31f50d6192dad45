using System;
using System.Collections.Generic;

/// <summary>
/// Collectible item description, sent in the fortuneitems list.
/// </summary>
public class Fortune
{
	/// <summary>
	/// Numbering starts at 1, so a default value of 0 matches no named tier.
	/// </summary>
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
	*  "set": 3,
	*  "spawnlocation": 3,
	*  "spawntierids": [1, 3, 7],
	*  "chipvalue": 11000000,
	*  "goldpricebuy": 45,
	*  "goldpricesell": 25,
	*  "name": "Sunglasses",
	*  "assetname": "sunglasses",
	*  "description": ""
	*
	* **/
	
	public int id;

	public Type type;
	public int set;
	public Location spawnlocation;
	/// <summary>
	/// This field starts as an empty list, so it is never null even when the payload leaves it out.
	/// </summary>
	public List<int> spawntierids = new List<int>();
	/// <summary>
	/// This is a long because the values shown, for example 11000000, are too large for many int
	/// fields.
	/// </summary>
	public long chipvalue;
	public int goldpricebuy;
	public int goldpricesell;
	public string name;
	public string assetname;
	public string description;
}
