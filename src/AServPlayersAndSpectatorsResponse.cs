/*
 * Holds one list of Player objects for players and spectators.
 */
using System.Collections.Generic;
using IQ;

public class AServPlayersAndSpectatorsResponse : AServData
{
    public List<Player> list;
}
