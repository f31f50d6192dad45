/*
 * Purchase sends "purchase" with included "products" and "user" requests, so their replies refresh
 * those models before this controller gets the purchase reply. Both an error event for "purchase"
 * and a reply with ok false end in PurchaseFailedEvent.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Sends a store purchase to the back end to be checked, with the products and user asked
    /// back in the same call; reports whether the back end accepted it.
    /// </summary>
    public class IQPurchaseController : ServerController
    {
        public delegate void HandlePurchaseSuccess(IQPurchaseResponse aResponse);
        public event HandlePurchaseSuccess PurchaseSuccessEvent;
        public event IQErrorController.ErrorDelegate PurchaseFailedEvent;

        public IQPurchaseController(IQFront aIQ) : base(aIQ)
        {
            // This relies on IQ.errorManager being created before this controller.
            IQ.errorManager.ErrorEvent += HandleErrorEvent;
        }

        public void Purchase(IQPurchaseRequest aRequest)
        {
            IQSingleMessageHTTPRequest msg = new IQSingleMessageHTTPRequest("purchase", aRequest);
            IList<IQSingleMessage> include = new List<IQSingleMessage>();
            include.Add(new IQSingleMessage("products", new IQProductsRequest()));
            include.Add(new IQSingleMessage("user", new IQUserRequest()));
            // HTTPServerIO dispatches only the included methods listed here.
            msg.include = include;
            IQ.MakeRequest(msg);
        }

        private void HandleErrorEvent(string aMethod, int aError, string aMessage)
        {
            // ErrorManager passes on every method's errors, so only those for "purchase" go on.
            if (aMethod != "purchase")
                return;

            if (PurchaseFailedEvent != null)
                PurchaseFailedEvent(aMethod, aError, aMessage);
        }

        public override void DataReceived(Data aData)
        {
            IQPurchaseResponse response = (IQPurchaseResponse)aData;

            if (!response.ok)
            {
                // A rejection by the back end is reported with code 0, while a failed request
                // carries its HTTP status or -1.
                if (PurchaseFailedEvent != null)
                    PurchaseFailedEvent("purchase", 0, "Purchase was not accepted");
                return;
            }

            if (PurchaseSuccessEvent != null)
                PurchaseSuccessEvent(response);
        }
    }
}
