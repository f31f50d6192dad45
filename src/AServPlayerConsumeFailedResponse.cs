/*
 * Carries only a text message for a failed consume.
 */
using IQ;

public class AServPlayerConsumeFailedResponse : AServData
{
    public string message;
}
