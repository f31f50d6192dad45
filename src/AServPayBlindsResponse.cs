/*
 * Holds the list of Blind entries that were paid.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServPayBlindsResponse : AServData
{
	public List<Blind>				list;
}
