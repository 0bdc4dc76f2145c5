// Stand-in for the XLPay billing plugin (Alipay and WeChat Pay): no payment is made here, so every payment answers Error (unpaid); only a test may play a paid one.
using UnityEngine;

namespace XLPay
{
    public class Pay
    {
        public enum PayResult
        {
            Success,
            Cancel,
            Dealing,
            Error
        }

        public delegate void PayCallback(PayResult result, int errorCode);

        private const int NotAvailable = -1;

        /// <summary>Set only by a test playing the pay channel: the order is paid (answers Success).</summary>
        public static bool PaidByTest;

        public static void aliPay(string appId, string orderInfo, PayCallback callback)
        {
            Answer("Alipay", callback);
        }

        public static void wxPay(string appId, string orderInfo, PayCallback callback)
        {
            Answer("WeChat Pay", callback);
        }

        private static void Answer(string channel, PayCallback callback)
        {
            Debug.Log("[XLPay] " + channel + (PaidByTest ? ": paid" : " is not available here: unpaid"));
            if (callback != null)
            {
                callback(PaidByTest ? PayResult.Success : PayResult.Error, PaidByTest ? 0 : NotAvailable);
            }
        }
    }
}
