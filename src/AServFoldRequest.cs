/*
 * Carries only a turn message id, as AServBetRequest also does.
 */
using IQ;

public class AServFoldRequest : AServData
{
	public int						turnmessageid;
}
