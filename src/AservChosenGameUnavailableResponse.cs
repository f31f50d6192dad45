/*
 * Carries a text reason when a chosen game is unavailable.
 */
using System;
using IQ;

[Serializable]
public class AservChosenGameUnavailableResponse : AServData
{
	public string					reason;
}
