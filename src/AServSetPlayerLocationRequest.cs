/*
 * Carries one Location value, newplayerlocation, to set for the player.
 */
using IQ;

public class AServSetPlayerLocationRequest : AServData
{
    public Location newplayerlocation;
}
