/*
 * Runs one bundle purchase at a time through a pending slot. PurchaseProduct fills _pendingBundle
 * and _pendingSource, then hands the bundle id to Billing.Store. HandleStorePurchase passes a paid
 * receipt to the purchase controller, whose accept or reject event clears the slot and raises
 * PurchaseSuccessEvent or PurchaseFailedEvent with the stored source. Every failure path goes
 * through FirePurchaseFailedEvent, which also clears the slot. Separately, each bundle model
 * change refreshes the shown prices.
 */
using System.Collections.Generic;
using IQ.JSON;
using SELRANEX;

namespace IQ
{
    /// <summary>
    /// Buys bundles through the platform store (Billing.Store). A purchase succeeds only when the
    /// store reports it paid and the back end accepts the store's receipt; one purchase runs at a
    /// time.
    /// </summary>
    public class ProductManager : IProductManager
    {
        public delegate void ReadyForBillingHandler();
        public delegate void PurchaseSuccessHandler(Bundle aBundle, string aSource);
        public delegate void PurchaseFailedHandler(string aError, string aSource);
        public delegate void PurchaseRestoreSuccessHandler();
        public delegate void PurchaseRestoreFailedHandler(string aError);

        public event ReadyForBillingHandler ReadyForBillingEvent;
        public event PurchaseSuccessHandler PurchaseStartedEvent;
        public event PurchaseSuccessHandler PurchaseSuccessEvent;
        public event PurchaseFailedHandler PurchaseFailedEvent;
        public event PurchaseRestoreSuccessHandler PurchaseRestoreSuccessEvent;
        public event PurchaseRestoreFailedHandler PurchaseRestoreFailedEvent;

        private IQFront _iq;
        public IQFront IQ
        {
            get { return _iq; }
        }

        /// <summary>
        /// Set by PurchaseProduct and cleared on success or failure; while it is set, new purchases
        /// are dropped and controller replies are acted on.
        /// </summary>
        private Bundle _pendingBundle;
        private string _pendingSource;

        public ProductManager(IQFront aIQ)
        {
            _iq = aIQ;
            // Built last in IQFront, so the bundle model and the error manager already exist.
            IQ.bundleModel.ChangedEvent += HandleBundlesChangedEvent;
            // The store callback only forwards the receipt, so the final outcome arrives through
            // these two controller events.
            IQ.purchaseController.PurchaseSuccessEvent += HandlePurchaseAcceptedEvent;
            IQ.purchaseController.PurchaseFailedEvent += HandlePurchaseRejectedEvent;
        }

        public void Init()
        {
            // Fires only if the store is already ready when Init runs and someone is listening.
            if (Billing.Store.IsReady && ReadyForBillingEvent != null)
                ReadyForBillingEvent();
        }

        public void PurchaseProduct(Bundle aBundle, string aSource = null)
        {
            if (aBundle == null)
            {
                // A null bundle is reported through the shared failure path, which also clears the
                // slot.
                FirePurchaseFailedEvent("No bundle given", aSource);
                return;
            }
            if (_pendingBundle != null)
            {
                // A second call is dropped with only a warning: no failure event is raised, and
                // the first purchase keeps its source.
                Debug.LogWarningFormat("Purchase of '{0}' still pending. Ignoring purchase of '{1}'.", Debug.cat.NETWORK, _pendingBundle.id, aBundle.id);
                return;
            }

            // Filled before the store call so HandleStorePurchase can read _pendingBundle.id when
            // the store answers.
            _pendingBundle = aBundle;
            _pendingSource = aSource;
            if (PurchaseStartedEvent != null)
                PurchaseStartedEvent(aBundle, aSource);

            Billing.Store.Purchase(aBundle.id, HandleStorePurchase);
        }

        private void HandleStorePurchase(bool aPaid, string aReceipt)
        {
            if (!aPaid)
            {
                // When unpaid, the receipt argument becomes the error text.
                FirePurchaseFailedEvent(aReceipt, _pendingSource);
                return;
            }

            IQPurchaseRequest request = new IQPurchaseRequest();
            request.payment_id = aReceipt;
            request.receipt = aReceipt;
            request.bundle_id = _pendingBundle.id;
            // The slot stays set until purchaseController answers through
            // HandlePurchaseAcceptedEvent or HandlePurchaseRejectedEvent.
            IQ.purchaseController.Purchase(request);
        }

        private void HandlePurchaseAcceptedEvent(IQPurchaseResponse aResponse)
        {
            // A reply that arrives with no purchase pending raises nothing.
            if (_pendingBundle == null)
                return;

            // Copied and cleared before the event, so a subscriber can start the next purchase
            // from inside PurchaseSuccessEvent without it being dropped.
            Bundle bundle = _pendingBundle;
            string source = _pendingSource;
            _pendingBundle = null;
            _pendingSource = null;
            if (PurchaseSuccessEvent != null)
                PurchaseSuccessEvent(bundle, source);
        }

        private void HandlePurchaseRejectedEvent(string aMethod, int aError, string aMessage, Message aOriginalMessage = null)
        {
            if (_pendingBundle == null)
                return;

            // Only the message reaches subscribers; the method, error code and original message
            // are dropped.
            FirePurchaseFailedEvent(aMessage, _pendingSource);
        }

        private void FirePurchaseFailedEvent(string aError, string aSource)
        {
            Debug.LogWarningFormat("Purchase failed: {0}", Debug.cat.NETWORK, aError);
            // Clearing here lets the next PurchaseProduct through.
            _pendingBundle = null;
            _pendingSource = null;
            if (PurchaseFailedEvent != null)
                PurchaseFailedEvent(aError, aSource);
        }

        /// <summary>
        /// The store keeps no earlier purchases to give back.
        /// </summary>
        public void RestorePurchases()
        {
            if (PurchaseRestoreFailedEvent != null)
                PurchaseRestoreFailedEvent("The store has no purchases to restore");
        }

        /// <summary>
        /// Gives the named bundles, or all when none are named, the price the shop shows.
        /// </summary>
        public void RequestProductData(IList<string> aProductIDs = null)
        {
            foreach (Bundle bundle in IQ.bundleModel.bundles)
            {
                // Null means every bundle. For example, price 4.99 with currency USD gives "4.99
                // USD".
                if (aProductIDs == null || aProductIDs.Contains(bundle.id))
                    bundle.FormattedPrice = string.Format("{0} {1}", bundle.price, bundle.currency);
            }
        }

        private void HandleBundlesChangedEvent()
        {
            // Every change reformats all bundles, so newly loaded bundles also get a
            // FormattedPrice.
            RequestProductData();
        }
    }
}
