/*
 * Names a seat index and the buy-in amount as a long.
 */
using IQ;

public class AServSitDownRequest : AServData
{
    public int index;
    public long buyin;
}
