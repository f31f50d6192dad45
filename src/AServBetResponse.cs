/*
 * Reports a player's bet amount and fortune items, with flags for a raise and for running out of
 * time.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServBetResponse : AServData
{
    public int                      index; // player
    public int                      amount;
	public List<FortuneItemsCount>	fortuneitems;	
	public bool						raise;
	public bool						outoftime;
}
