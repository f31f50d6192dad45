/*
 * Plain player record for a seat; iqPlayer fetches the matching IQ player by id from the shared
 * players model on every read.
 */
using System;

public class Player {
	public Player() {}

	public IQ.Player iqPlayer {
		get
		{
			return PokerIQLogic.Instance.IQFront.playersModel.GetPlayer(id, false);
		}
	}

	public int id;
	public int index;
	public Int64 chips;

	public string name;
	public string picture;
	public int wearing; // e.g. ManSuitBlackRose
	public int consuming; // e.g. melonjuice
	public bool ownuser;
}
