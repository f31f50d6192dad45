/*
 * Carries a bet amount, fortune item counts and a turn message id; FortuneItemsCount pairs an item
 * id with a count.
 */
using System.Collections.Generic;
using IQ;

public class FortuneItemsCount
	{
	public int					id;
	public int					count;
	}

public class AServBetRequest : AServData
{
    public long                         amount;
    public List<FortuneItemsCount>      fortuneitems;
	public int						turnmessageid;
}
