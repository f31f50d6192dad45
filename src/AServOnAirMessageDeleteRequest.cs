/*
 * Carries only the id of the on-air message to delete.
 */
using IQ;

public class AServOnAirMessageDeleteRequest : AServData 
{
	public int messageid;
}
