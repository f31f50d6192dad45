/*
 * Carries the player's current hand as a single string.
 */
using System;
using IQ;

[Serializable]
public class AServOwnCurrentHandResponse : AServData
{
	public string					hand;
}
