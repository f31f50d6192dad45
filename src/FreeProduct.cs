/*
 * Describes one free chip offer built from server values. The constructor maps the numeric id to
 * both an enum type and a display description, and turns the remaining wait into an absolute local
 * tick timestamp. All properties are read-only outside the class.
 */
using System;
using System.Collections.Generic;


public class FreeProduct 
{
	public enum FreeProductTypes : int
	{
		LowChips = 0,
		FreeChips = 1,
		GalaChips = 2,
	}

	/// <summary>
	/// Indexed by the product id, so only ids 0 to 2 have a description; any other id throws
	/// ArgumentOutOfRangeException when the constructor reads this list.
	/// </summary>
	public IList<string> FreeProductDescriptions = new List<string>{
		"Low Chips Boost",
		"Free Cash",
		"Gala Bundle"
	};

	public FreeProduct(int aID, long aChips, int aGold, string aLimit, int aWaitSecondsLeft)
	{
		// The enum cast itself does not check the range; the description lookup on the next line
		// is the first thing to fail on an unknown id.
		Type = (FreeProductTypes)aID;
		Description = FreeProductDescriptions[aID];
		ID = aID;
		Chips = aChips;
		Gold = aGold;
		Limit = aLimit;
		WaitSecondsLeft = aWaitSecondsLeft;
		// Local time plus the wait, stored in 100 ns ticks: a 60 second wait puts the timestamp
		// 600,000,000 ticks after now.
		NextSpawnTimeStamp = DateTime.Now.AddSeconds(aWaitSecondsLeft).Ticks;
	}
	public FreeProductTypes Type { get; private set; }
	public string Description { get; private set; }
	public int ID { get; private set; }
	public long Chips { get; private set; }
	public int Gold { get; private set; }
	public string Limit { get; private set; }
	public int WaitSecondsLeft { get; private set; }
	public long NextSpawnTimeStamp { get; private set; }
}
