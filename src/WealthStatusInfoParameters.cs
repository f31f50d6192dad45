/*
 * Carries options for the wealth status info dialog: Intro opens it on the first status, and
 * WealthStatusIndexOverride (-1 for none) picks a status to show; both are fixed at construction.
 */
using System;

public class WealthStatusInfoParameters : PokerDialogParameters
{
	private bool _intro;

	private int _wealthStatusIndexOverride = -1;

	public bool Intro
	{
		get
		{
			return _intro;
		}
		private set
		{
			_intro = value;
		}
	}

	public int WealthStatusIndexOverride
	{
		get
		{
			return _wealthStatusIndexOverride;
		}
		private set
		{
			_wealthStatusIndexOverride = value;
		}
	}

	public WealthStatusInfoParameters(bool aIntro = false, int aWealthStatusIndexOverride = -1, Action<CloseReason> aDialogClosedNotify = null)
		: base(aDialogClosedNotify)
	{
		Intro = aIntro;
		WealthStatusIndexOverride = aWealthStatusIndexOverride;
	}
}
