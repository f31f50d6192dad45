/*
 * Reports the seat index taken and its chips as a long.
 */
using IQ;

public class AServSitDownSuccessResponse : AServData
{
    public int index;
    public long chips;
}
