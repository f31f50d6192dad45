/*
 * Carries only a text message about the rejected play turn.
 */
using System;
using IQ;

[Serializable]
public class AServInvalidPlayTurnResponse : AServData
{
	public string					message;
}
