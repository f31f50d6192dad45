/*
 * Pairs a player index with the list of cards shown.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServShowHandResponse : AServData
{
	public int						index;
	public List<Card>				cards;
}
