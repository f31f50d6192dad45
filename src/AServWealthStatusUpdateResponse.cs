/*
 * Reports wealth status, stars, chip reward and whether the status changed.
 */
using IQ;

public class AServWealthStatusUpdateResponse : AServData
{
    public int wealthstatus;
    public int stars;
    public long chipreward;
    public bool wealthstatuschanged;
}
