/*
 * Carries a new status as a plain string value.
 */
using IQ;

public class AServStatusChangeResponse : AServData
{
	public string newstatus;
}
