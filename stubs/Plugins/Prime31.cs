// Stand-in for Prime31's Android in-app billing plugin (IABAndroid / IABAndroidManager, not in the repo).
// Google Play is not here, so it answers as an unpaid store would: billing is supported, every purchase
// comes back not paid (cancelled), a restore finds nothing. Only a test's own call (internal, seen by the
// test assembly alone) may raise a paid purchase.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("SpiderWay.Tests")]

namespace Prime31
{
    public static class IABAndroid
    {
        public static void init(string publicKey)
        {
            Debug.Log("[Billing] init");
            IABAndroidManager.Raise(IABAndroidManager.billingSupportedEvent, true);
        }

        public static void purchaseProduct(string productId)
        {
            Debug.Log("[Billing] purchaseProduct " + productId + ": not paid");
            IABAndroidManager.Raise(IABAndroidManager.purchaseCancelledEvent, productId, "");
        }

        public static void restoreTransactions()
        {
            Debug.Log("[Billing] restoreTransactions: nothing to restore");
        }
    }

    public static class IABAndroidManager
    {
        public static Action<bool> billingSupportedEvent;
        public static Action<string, string> purchaseSucceededEvent;
        public static Action<string, string> purchaseCancelledEvent;
        public static Action<string, string> purchaseFailedEvent;
        public static Action<string, string> purchaseRefundedEvent;

        internal static void Raise(Action<bool> e, bool value) { if (e != null) e(value); }
        internal static void Raise(Action<string, string> e, string productId, string payload) { if (e != null) e(productId, payload); }

        /// <summary>A paid answer from the store: only tests may raise it.</summary>
        internal static void RaisePaidPurchase(string productId)
        {
            Debug.Log("[Billing] purchase " + productId + ": paid (raised by a test)");
            Raise(purchaseSucceededEvent, productId, "");
        }
    }
}
