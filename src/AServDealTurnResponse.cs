/*
 * Holds the single dealt turn Card and nothing else.
 */
using System;
using IQ;

[Serializable]
public class AServDealTurnResponse : AServData
{
	public Card						card;
}
