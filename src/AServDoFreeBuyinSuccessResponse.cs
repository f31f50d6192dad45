/*
 * Reports, as one integer, how many chips the free buy-in added.
 */
using IQ;

public class AServDoFreeBuyinSuccessResponse : AServData
{
    public int added;
}
