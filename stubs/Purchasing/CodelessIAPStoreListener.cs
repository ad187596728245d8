// Stand-in for Unity IAP's CodelessIAPStoreListener: a billing stand-in that answers unpaid. Every purchase
// fails with PaymentDeclined on the frame loop; only ApproveNextPurchaseForTest (a test's own call) makes one succeed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public class CodelessIAPStoreListener
    {
        private static CodelessIAPStoreListener s_instance;
        private static readonly HashSet<string> s_approved = new HashSet<string>();
        private static int s_transactionCount;

        private readonly List<Product> m_products = new List<Product>();
        private readonly List<IStoreListener> m_listeners = new List<IStoreListener>();
        private readonly List<string> m_pending = new List<string>();
        private readonly StandInStoreController m_controller;
        private readonly StandInExtensionProvider m_extensions = new StandInExtensionProvider();
        private bool m_initialized;
        private bool m_tickHooked;

        private CodelessIAPStoreListener()
        {
            m_controller = new StandInStoreController();
        }

        /// <summary>
        /// Created and initialized from the default catalog on first use.
        /// </summary>
        public static CodelessIAPStoreListener Instance
        {
            get
            {
                if (s_instance == null)
                {
                    HookReset();
                    s_instance = new CodelessIAPStoreListener();
                    // Initialization is synchronous from the catalog file, so
                    // initializationComplete is true at once; Unity IAP waits for the store's
                    // answer.
                    s_instance.Initialize();
                }
                return s_instance;
            }
        }

        public static bool initializationComplete
        {
            get { return Instance.m_initialized; }
        }

        /// <summary>
        /// For tests only: the next purchase of productId succeeds once and its product gets a receipt.
        /// </summary>
        public static void ApproveNextPurchaseForTest(string productId)
        {
            HookReset();
            s_approved.Add(productId);
        }

        /// <summary>
        /// The listener gets every later purchase result; it is told of the finished initialization at once.
        /// </summary>
        public void AddListener(IStoreListener listener)
        {
            if (listener == null || m_listeners.Contains(listener))
            {
                return;
            }
            m_listeners.Add(listener);
            if (m_initialized)
            {
                listener.OnInitialized(m_controller, m_extensions);
            }
        }

        public Product GetProduct(string productID)
        {
            return m_products.FirstOrDefault(p => p.definition.id == productID);
        }

        /// <summary>
        /// The result reaches the listeners on the frame loop: ProcessPurchase if a test approved this id,
        /// else OnPurchaseFailed (PaymentDeclined, or ProductUnavailable with a null product for an unknown id).
        /// </summary>
        public void InitiatePurchase(string productID)
        {
            Debug.Log("[IAP] purchase requested: " + productID);
            m_pending.Add(productID);
            if (!m_tickHooked)
            {
                m_tickHooked = true;
                // No store is contacted; the result comes on the next Engine.Tick, while Unity IAP
                // hands the purchase to the platform store.
                Engine.Tick += DeliverPending;
            }
        }

        private void Initialize()
        {
            var catalog = ProductCatalog.LoadDefaultCatalog();
            foreach (var item in catalog.allProducts)
            {
                if (string.IsNullOrEmpty(item.id) || GetProduct(item.id) != null)
                {
                    continue;
                }
                decimal price = item.Price;
                // Every price is tagged USD with the catalog's figure; Unity IAP takes localized
                // metadata from the store.
                var metadata = new ProductMetadata("USD", price);
                m_products.Add(new Product(new ProductDefinition(item.id), metadata));
            }
            m_initialized = true;
        }

        private void DeliverPending()
        {
            Engine.Tick -= DeliverPending;
            m_tickHooked = false;
            if (s_instance != this)
            {
                return;
            }
            var ids = m_pending.ToList();
            m_pending.Clear();
            foreach (var id in ids)
            {
                Deliver(id);
            }
        }

        private void Deliver(string productID)
        {
            Product product = GetProduct(productID);
            var listeners = m_listeners.ToList();
            if (product == null)
            {
                Debug.Log("[IAP] purchase failed: " + productID + " ProductUnavailable");
                foreach (var listener in listeners)
                {
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                }
                return;
            }
            // Only test-approved ids succeed; Unity IAP leaves the outcome to the store.
            if (!s_approved.Remove(productID))
            {
                Debug.Log("[IAP] purchase failed: " + productID + " PaymentDeclined (billing stand-in: unpaid)");
                foreach (var listener in listeners)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                return;
            }
            s_transactionCount++;
            product.transactionID = "test-transaction-" + s_transactionCount;
            product.hasReceipt = true;
            product.receipt = BuildReceipt(product);
            Debug.Log("[IAP] purchase approved for test: " + productID);
            var args = new PurchaseEventArgs(product);
            foreach (var listener in listeners)
            {
                listener.ProcessPurchase(args);
            }
        }

        /// <summary>
        /// A unified-receipt shaped JSON whose Payload is a JSON string with "json" and "signature".
        /// </summary>
        private static string BuildReceipt(Product product)
        {
            var purchase = new JObject();
            purchase["orderId"] = product.transactionID;
            purchase["productId"] = product.definition.id;
            purchase["purchaseState"] = 0;
            var payload = new JObject();
            payload["json"] = purchase.ToString(Formatting.None);
            payload["signature"] = "test-signature";
            var receipt = new JObject();
            // Store is the fixed StandIn rather than a real store name such as GooglePlay, and the
            // signature is a fixed text.
            receipt["Store"] = "StandIn";
            receipt["TransactionID"] = product.transactionID;
            receipt["Payload"] = payload.ToString(Formatting.None);
            return receipt.ToString(Formatting.None);
        }

        private static void HookReset()
        {
            Engine.Resetting -= OnEngineReset;
            Engine.Resetting += OnEngineReset;
        }

        private static void OnEngineReset()
        {
            if (s_instance != null && s_instance.m_tickHooked)
            {
                Engine.Tick -= s_instance.DeliverPending;
                s_instance.m_tickHooked = false;
            }
            s_instance = null;
            s_approved.Clear();
        }

        /// <summary>
        /// Empty, unlike Unity IAP's IStoreController, which offers products and purchase calls.
        /// </summary>
        private class StandInStoreController : IStoreController
        {
        }

        private class StandInExtensionProvider : IExtensionProvider
        {
        }
    }
}
