/*
 * Names a fortune item by id and how many to sell.
 */
using IQ;

public class AServSellFortuneItemRequest : AServData
{
    public int itemid;
    public int count;
}
