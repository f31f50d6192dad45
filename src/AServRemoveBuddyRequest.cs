/*
 * Carries only the integer id of the buddy to remove.
 */
using IQ;

public class AServRemoveBuddyRequest : AServData
{
    public int userid;
}
