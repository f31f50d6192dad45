/*
 * Reports chips needed as a long, plus an integer seconds count.
 */
using IQ;

public class AServNotEnoughChipsResponse : AServData
{
    public long chipsneeded;
    public int seconds;
}
