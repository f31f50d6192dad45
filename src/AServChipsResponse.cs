/*
 * Pairs an integer index with an integer chip amount.
 */
using IQ;

public class AServChipsResponse : AServData
{
    public int index;
    public int amount;
}
