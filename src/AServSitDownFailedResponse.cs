/*
 * Reports a failed sit-down with an integer code and text reason.
 */
using IQ;

public class AServSitDownFailedResponse : AServData
{
    public int code;
    public string reason;
}
