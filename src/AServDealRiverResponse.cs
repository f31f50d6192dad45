/*
 * Holds the single dealt river Card and nothing else.
 */
using System;
using IQ;

[Serializable]
public class AServDealRiverResponse : AServData
{
	public Card						card;
}
