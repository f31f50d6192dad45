/*
 * Carries only a text reason for a failed fortune item sale.
 */
using IQ;

public class AServSellFortuneItemFailedResponse : AServData
{
    public string reason;
}
