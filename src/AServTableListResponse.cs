/*
 * Holds a list of Table entries and nothing else.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServTableListResponse : AServData
{
	public List<Table>				list;
}
