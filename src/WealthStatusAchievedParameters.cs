using System;

// Dialog parameters class for the wealth status achieved dialog

public class WealthStatusAchievedParameters : PokerDialogParameters
{
	/// <summary>
	/// The index picks the wealth status that is shown, the certificate text and the reward in
	/// WealthStatusAchievedDialog.
	/// </summary>
	public WealthStatusAchievedParameters(int aNewWealthStatusIndex, Action<PokerDialogParameters.CloseReason> aDialogClosedNotify = null) : base(aDialogClosedNotify)
	{
		_newWealthStatusIndex = aNewWealthStatusIndex;
	}
	
	public int NewWealthStatusIndex
	{
		get { return _newWealthStatusIndex; }
	}
	
	private int _newWealthStatusIndex;
}
