/*
 * Carries only the id of the on-air message being read.
 */
using IQ;

public class AServOnAirMessageReadRequest : AServData 
{
    public int messageid;
}
