/*
 * Carries only the integer id of the item to consume.
 */
using IQ;

public class AServConsumeRequest : AServData
{
    public int itemid;
}
