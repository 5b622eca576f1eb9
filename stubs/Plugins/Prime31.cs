// Stand-in for Prime31's Android in-app billing plugin (IABAndroid / IABAndroidManager, not in the repo).
// Google Play is not here, so it answers as an unpaid store would: billing is supported, every purchase
// comes back not paid (cancelled), a restore finds nothing. Only a test's own call (internal, seen by the
// test assembly alone) may raise a paid purchase or a refund.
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
            IABAndroidManager.RaiseBillingSupported();
        }

        public static void purchaseProduct(string productId)
        {
            Debug.Log("[Billing] purchaseProduct " + productId + ": not paid");
            IABAndroidManager.RaiseNotPaid(productId);
        }

        public static void restoreTransactions()
        {
            Debug.Log("[Billing] restoreTransactions: nothing to restore");
        }
    }

    public static class IABAndroidManager
    {
        public static event Action<bool> billingSupportedEvent;
        public static event Action<string, string> purchaseSucceededEvent;
        public static event Action<string, string> purchaseCancelledEvent;
        public static event Action<string, string> purchaseFailedEvent;
        public static event Action<string, string> purchaseRefundedEvent;

        static void Raise(Action<bool> e, bool value) { if (e != null) e(value); }
        static void Raise(Action<string, string> e, string productId, string payload) { if (e != null) e(productId, payload); }

        /// <summary>The store's answers to IABAndroid's calls: billing is supported; a purchase is not paid.</summary>
        internal static void RaiseBillingSupported() { Raise(billingSupportedEvent, true); }
        internal static void RaiseNotPaid(string productId) { Raise(purchaseCancelledEvent, productId, ""); }

        /// <summary>A paid answer from the store: only tests may raise it.</summary>
        internal static void RaisePaidPurchase(string productId)
        {
            Debug.Log("[Billing] purchase " + productId + ": paid (raised by a test)");
            Raise(purchaseSucceededEvent, productId, "");
        }

        /// <summary>A refund answer from the store: only tests may raise it.</summary>
        internal static void RaiseRefund(string productId) { Raise(purchaseRefundedEvent, productId, ""); }
    }
}
