/*
 * Carries only the id of the user whose stats are requested.
 */
using IQ;

public class AServRequestUserStatsRequest : AServData
{
    public int userid;
}
