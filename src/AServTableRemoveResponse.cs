/*
 * Carries only the id of the table that was removed.
 */
using System;
using IQ;

[Serializable]
public class AServTableRemoveResponse : AServData
{
	public int						oldtableid;
}
