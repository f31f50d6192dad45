/*
 * Opens the ShopStatus dialog with the bundle being bought whenever the product manager raises its
 * purchase-started event; the source argument is not used. Init subscribes and OnDestroy
 * unsubscribes, so each extra Init call adds another handler and another dialog per purchase.
 */
using IQ;
using UnityEngine;

/// <summary>
/// Shows the shop status dialog whenever a purchase is started.
/// </summary>
public class ShopStatusChecker : MonoBehaviour
{
	//===============================================================================

	public void Init()
	{
		PokerIQLogic.Instance.IQFront.productManager.PurchaseStartedEvent += HandlePurchaseStartedEvent;
	}

	//===============================================================================

	private void HandlePurchaseStartedEvent(Bundle aBundle, string aSource)
	{
		ShopStatusDialogParams param = new ShopStatusDialogParams();
		param.Bundle = aBundle;

		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ShopStatus, param, true);
	}

	//===============================================================================

	private void OnDestroy()
	{
		PokerIQLogic.Instance.IQFront.productManager.PurchaseStartedEvent -= HandlePurchaseStartedEvent;
	}
}

public class ShopStatusDialogParams : PokerDialogParameters
{
	/// <summary>
	/// Filled in by ShopStatusChecker with the purchased bundle before the dialog is shown.
	/// </summary>
	public IQ.Bundle Bundle;
	public ShopStatusDialogParams() : base(null)
	{

	}
}
