/*
 * Carries only the integer id of the item to wear.
 */
using IQ;

public class AServWearRequest : AServData
{
    public int itemid;
}
