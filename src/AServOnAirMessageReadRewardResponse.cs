/*
 * Pairs an on-air message id with its chip reward as a long.
 */
using IQ;

public class AServOnAirMessageReadRewardResponse : AServData
{
    public int messageid;
    public long chipreward;
}
