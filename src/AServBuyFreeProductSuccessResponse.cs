/*
 * Reports a free product's chips and gold added and seconds left.
 */
using IQ;

public class AServBuyFreeProductSuccessResponse : AServData
{
    public int productid;
    public long chipsadded;
    public int goldadded;
    public int waitsecondsleft;
}
