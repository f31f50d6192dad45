/*
 * Carries the chip amount shown by the claim animation dialog, plus an optional close callback
 * passed to the base parameters.
 */
using System;

//-----------------------------------------
// Data class encapsulating parameters for
// claim chip animation dialog
//-----------------------------------------
public class ClaimChipsAnimationParameters : PokerDialogParameters
{
	private long _chipAmount;

	//---------------------------------------------------
	// Constructor
	//---------------------------------------------------
	public ClaimChipsAnimationParameters(long aChipAmount, Action<PokerDialogParameters.CloseReason> aDialogClosedNotify = null) : base(aDialogClosedNotify)
	{
		// Stored in the ChipAmount property, whose private setter keeps it fixed after
		// construction.
		ChipAmount = aChipAmount;
	}

	public long ChipAmount { get; private set; }
}
