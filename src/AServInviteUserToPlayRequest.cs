/*
 * Carries only the integer id of the user to invite.
 */
using IQ;

public class AServInviteUserToPlayRequest : AServData
{
    public int userid;
}
