/*
 * Gives the table's state: the cards on the table and, for each Playing entry, its player index,
 * bet, bet fortune items and fold flag.
 */
using System;
using System.Collections.Generic;
using IQ;

public class Playing
{
	public int						index; // player
	public int						bet;
    public List<FortuneItemsCount>	betfortunes;
	public bool						fold;
}

[Serializable]
public class AServCatchupResponse : AServData
{
	public List<Card>				cardsontable;
	public List<Playing>			playing;
}
