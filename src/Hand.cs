/*
 * Declares an empty Hand class that has only a parameterless constructor.
 */
using IQ;

public class Hand
{
	public Hand() {}
}
