/*
 * Pairs an integer id with an integer index.
 */
using IQ;

public class AServPlayerPartResponse : AServData
{
    public int id;
    public int index;
}
