/*
 * Carries only a game level number for joining a game.
 */
using System;
using IQ;

[Serializable]
public class AServGoToGameRequest : AServData
{
	public int						level;
}
