// Stand-in for the platform's in-app billing store: answers unpaid; only a test's own call may set it to paid.
using System;

namespace Billing
{
    public static class Store
    {
        private static int _lastReceipt;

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
                aDone(true, aProductId + "-receipt-" + (++_lastReceipt));
            else
                aDone(false, "not paid");
        }
    }
}
