/*
 * Carries one integer user id for accepting a buddy request.
 */
using IQ;

public class AServBuddyRequestAcceptRequest : AServData
{
    public int userid;
}
