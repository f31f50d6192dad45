/*
 * Carries the index of the mastered wealth status to WealthStatusMasteredDialog, fixed at
 * construction, plus the optional close callback handed to the base.
 */
using System;

public class WealthStatusMasteredParameters : PokerDialogParameters
{
	private int _newWealthStatusIndex;

	public int NewWealthStatusIndex => _newWealthStatusIndex;

	public WealthStatusMasteredParameters(int aNewWealthStatusIndex, Action<CloseReason> aDialogClosedNotify = null)
		: base(aDialogClosedNotify)
	{
		_newWealthStatusIndex = aNewWealthStatusIndex;
	}
}
