// Stand-in for the platform's in-app billing store: answers unpaid; only a test's own call may set it to paid. It keeps the receipts of the payments it answered as paid.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class Store
    {
        private static int _lastReceipt;
        private static readonly HashSet<string> _paidReceipts = new HashSet<string>();

        public static bool IsReady { get { return true; } }

        public static bool Paid { get; private set; }

        public static void SetPaidForTest(bool aPaid)
        {
            Paid = aPaid;
        }

        /// <summary>Answers (true, receipt) when paid, else (false, reason).</summary>
        public static void Purchase(string aProductId, Action<bool, string> aDone)
        {
            Console.WriteLine("[Billing] purchase " + aProductId + (Paid ? ": paid" : ": not paid"));
            if (Paid)
            {
                string receipt = aProductId + "-receipt-" + (++_lastReceipt);
                lock (_paidReceipts)
                    _paidReceipts.Add(receipt);
                aDone(true, receipt);
            }
            else
                aDone(false, "not paid");
        }

        /// <summary>Whether aReceipt is one this store issued for a paid purchase.</summary>
        public static bool IsPaid(string aReceipt)
        {
            lock (_paidReceipts)
                return aReceipt != null && _paidReceipts.Contains(aReceipt);
        }
    }
}
