/*
 * Holds the dealt flop cards as a list of Card values.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServDealFlopResponse : AServData
{
	public List<Card>				cards;
}
