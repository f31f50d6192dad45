/*
 * AServData subtype carrying one chip amount as a 64-bit long.
 */
using IQ;

public class AServAddChipsToGameRequest : AServData
{
    public long amount;
}
