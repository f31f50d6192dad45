/*
 * Reports whether a claim succeeded and its chip reward as a long.
 */
using IQ;

public class AServWealthStatusRewardClaimedResponse : AServData
{
	public bool claimsuccess;
	public long chipreward;
}
