/*
 * Reports a failed free product by id, with reason and seconds left.
 */
using IQ;

public class AServBuyFreeProductFailedResponse : AServData
{
    public int productid;
    public string reason;
    public int waitsecondsleft;
}
