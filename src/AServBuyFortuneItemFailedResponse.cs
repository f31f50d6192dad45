/*
 * Carries only a text reason for a failed fortune item purchase.
 */
using IQ;

public class AServBuyFortuneItemFailedResponse : AServData
{
    public string reason;
}
