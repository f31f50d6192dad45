/*
 * Carries one Table whose state has changed.
 */
using System;
using IQ;

[Serializable]
public class AServTableChangeResponse : AServData
{
	public Table					table;
}
