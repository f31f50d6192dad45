/*
 * Represents one playing card as a suite and a numeric value, with a symbol-based ToString, an
 * ace-high rank helper and a value comparison against another card.
 */
using System;

public class Card
{
	public Card()
	{
	}

	public enum Suites : int
	{
		Diamond = 0,
		Club = 1,
		Heart = 2,
		Spade = 3
	}

	public Suites suite;
	public int value;

	public override string ToString()
	{
		// Starts as the diamond symbol, so a suite outside the four enum values still prints as a
		// diamond.
		string suiteString = "♦";
		if (suite == Card.Suites.Diamond)
			suiteString = "♦";
		else if (suite == Card.Suites.Club)
			suiteString = "♣";
		else if (suite == Card.Suites.Heart)
			suiteString = "♥";
		else if (suite == Card.Suites.Spade)
			suiteString = "♠";

		return String.Format(suiteString + value);
	}

	public int valueWithAceAs14 {
		get
		{
			// A value of 1 maps to 14, so an ace ranks above a king's 13; every other value is
			// returned unchanged.
			return (value == 1) ? 14 : value;
		}
	}

	public bool Equals(Card c)
	{
		if (c == null)
		{
			return false;
		}

		return (c.suite == this.suite && c.value == this.value);
	}
}
