/*
 * Carries an integer count of free chips for a buy-in.
 */
using IQ;

public class AServDoFreeBuyinRequest : AServData
{
    public int freechips;
}
