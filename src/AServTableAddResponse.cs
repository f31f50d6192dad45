/*
 * Carries one Table, newtable, that was added to the list.
 */
using System;
using IQ;

[Serializable]
public class AServTableAddResponse : AServData
{
	public Table					newtable;
}
