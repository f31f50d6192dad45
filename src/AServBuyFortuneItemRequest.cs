/*
 * Names a fortune item by id and how many to buy.
 */
using IQ;

public class AServBuyFortuneItemRequest : AServData
{
    public int itemid;
    public int count;
}
