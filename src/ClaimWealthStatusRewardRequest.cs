/*
 * Declares no fields of its own, only the AServData base.
 */
using IQ;

public class ClaimWealthStatusRewardRequest : AServData
{
}
