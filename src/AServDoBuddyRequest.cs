/*
 * Carries one integer user id to send a buddy request to.
 */
using IQ;

public class AServDoBuddyRequest : AServData
{
    public int userid;
}
