/*
 * Names a table by its id together with its privacy level.
 */
using System;
using IQ;

[Serializable]
public class AServGoToChosenGameRequest : AServData
{
	public int						tableid;
	public int						tableprivacylevel;
}
