// Stand-in for the XLPay billing plugin (Alipay and WeChat Pay): no payment is made here, so every payment answers Error (unpaid).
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
            Debug.Log("[XLPay] " + channel + " is not available here: unpaid");
            if (callback != null)
            {
                callback(PayResult.Error, NotAvailable);
            }
        }
    }
}
