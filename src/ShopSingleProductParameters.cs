/*
 * Carries a BundleIDKeys value to the single-product dialog, which matches its enum name against
 * bundle ids, along with the optional close callback passed on to PokerDialogParameters. The key
 * is set once at construction and exposed read-only.
 */
using System;

/// <summary>
/// Represents parameters to the Shop Single Product dialog.
/// </summary>
public class ShopSingleProductParameters : PokerDialogParameters
{
	//===============================================================================

	private PokerBundleManager.BundleIDKeys _shopContent;
	
	//===============================================================================
	
	public ShopSingleProductParameters(PokerBundleManager.BundleIDKeys aShopContent, Action<CloseReason> aDialogClosedNotify=null)
		: base(aDialogClosedNotify)
	{
		_shopContent = aShopContent;
	}
	
	//===============================================================================

	public PokerBundleManager.BundleIDKeys ShopContent
	{
		get { return _shopContent; }
	}
	
	//===============================================================================
} // end public class ShopSingleProductParameters : PokerDialogParameters
