using System;

/// <summary>
/// Represents parameters to the Shop dialog.
/// </summary>
public class ShopParameters : PokerDialogParameters
{
	//===============================================================================
	
	public ShopParameters(Action<CloseReason> aDialogClosedNotify=null)
		: base(aDialogClosedNotify)
	{
	}
	
	//===============================================================================
} // end public class ShopParameters : PokerDialogParameters
