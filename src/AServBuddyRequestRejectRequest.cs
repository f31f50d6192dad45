/*
 * Carries one integer user id for rejecting a buddy request.
 */
using IQ;

public class AServBuddyRequestRejectRequest : AServData
{
    public int userid;
}
