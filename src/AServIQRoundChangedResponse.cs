/*
 * Carries a single flag, whileaway, describing the round change.
 */
using System;
using IQ;

[Serializable]
public class AServIQRoundChangedResponse : AServData
{
	public bool						whileaway;
}
