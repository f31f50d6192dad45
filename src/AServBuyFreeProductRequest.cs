/*
 * Carries only the id of the free product being requested.
 */
using IQ;

public class AServBuyFreeProductRequest : AServData 
{
    public int productid;
}
