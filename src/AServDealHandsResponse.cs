/*
 * Holds a list of recipient player indexes and an owncards Card list.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServDealHandsResponse : AServData
{
	public List<int>				toplayers;
	public List<Card>				owncards;
}
