/*
 * Reports which player index folded and whether time ran out.
 */
using IQ;

public class AServFoldResponse : AServData
{
	public int						index;
	public bool						outoftime;
}
