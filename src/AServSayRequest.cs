/*
 * Carries one integer smiley code to say.
 */
using IQ;

public class AServSayRequest : AServData
{
    public int smiley;
}
