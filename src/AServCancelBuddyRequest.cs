/*
 * Carries one integer user id for cancelling a buddy request.
 */
using IQ;

public class AServCancelBuddyRequest : AServData
{
    public int userid;
}
