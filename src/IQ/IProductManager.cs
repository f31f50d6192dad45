/*
 * Store contract with Init, buying a Bundle, restoring purchases and requesting product data, plus
 * events typed by ProductManager delegates for billing readiness, purchase start, success and
 * failure, and restore results.
 */
using System.Collections.Generic;

namespace IQ
{
	public interface IProductManager
	{
		event ProductManager.ReadyForBillingHandler ReadyForBillingEvent;
		event ProductManager.PurchaseSuccessHandler PurchaseStartedEvent;
		event ProductManager.PurchaseSuccessHandler PurchaseSuccessEvent;
		event ProductManager.PurchaseFailedHandler PurchaseFailedEvent;
		event ProductManager.PurchaseRestoreSuccessHandler PurchaseRestoreSuccessEvent;
		event ProductManager.PurchaseRestoreFailedHandler PurchaseRestoreFailedEvent;

		void Init();
		void PurchaseProduct(Bundle aBundle, string aSource = null);
		void RestorePurchases();
		/// <summary>
		/// aProductIDs defaults to null when left out.
		/// </summary>
		void RequestProductData(IList<string> aProductIDs = null);
	}
}
