/*
 * Carries a game level and a maximum player count for a new game.
 */
using System;
using IQ;

[Serializable]
public class AServGoToNewGameRequest : AServData
{
	public int						level;
	public int						maxplayercount;
}
