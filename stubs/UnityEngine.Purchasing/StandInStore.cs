// Stand-in for the store behind Unity IAP (Google Play on Android): the controller and extensions that
// UnityPurchasing.Initialize hands to the listener. Every purchase fails unpaid (UserCancelled) unless a
// test's own code sets PayForPurchases.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        // Set by a test's own code only: InitiatePurchase pays (ProcessPurchase with a receipt) instead of failing.
        public static bool PayForPurchases;

        private static readonly Queue<Action> pending = new Queue<Action>();
        private static readonly Extensions extensions = new Extensions();
        private static StandInStoreRunner runner;
        private static int transactions;

        // Answers the listener calls waiting since the last frame; an "IAPUtil" object calls it every frame.
        internal static void RunPending()
        {
            int count = pending.Count;
            for (int i = 0; i < count && pending.Count > 0; i++)
            {
                pending.Dequeue()();
            }
        }

        internal static T Extension<T>()
        {
            if (extensions is T)
            {
                return (T)(object)extensions;
            }
            throw new ArgumentException("No extension or configuration of type " + typeof(T).Name);
        }

        internal static void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
        {
            Product[] products = definitions.Select(d => new Product(d, MetadataFor(d))).ToArray();
            Controller controller = new Controller(listener, new ProductCollection(products));
            // OnInitialized is posted even when no products were configured, where Unity calls
            // OnInitializeFailed with NoProductsAvailable.
            Post(() =>
            {
                Debug.Log("[IAP] store initialized with " + products.Length + " products, none bought");
                listener.OnInitialized(controller, extensions);
            });
        }

        private static ProductMetadata MetadataFor(ProductDefinition d)
        {
            // Prices are fixed by type (consumable 0.99, non-consumable 1.99, otherwise 4.99, all
            // USD) and the title is the id with underscores as spaces, where Unity takes these
            // from the store's catalogue.
            decimal price = d.type == ProductType.Consumable ? 0.99m : d.type == ProductType.NonConsumable ? 1.99m : 4.99m;
            string title = d.id.Replace('_', ' ');
            return new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), title,
                "Stand-in store product " + d.id, "USD", price);
        }

        private static void Post(Action action)
        {
            pending.Enqueue(action);
            if (runner == null)
            {
                runner = new GameObject("IAPUtil").AddComponent<StandInStoreRunner>();
            }
        }

        private static string Quote(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.Append('"').ToString();
        }

        // Unity's unified receipt for a Google Play purchase; the signature is empty (nothing signs here).
        private static string Receipt(Product product, string transactionId, string token)
        {
            string json = "{\"orderId\":" + Quote(transactionId) + ",\"packageName\":" + Quote(Application.bundleIdentifier ?? "")
                + ",\"productId\":" + Quote(product.definition.storeSpecificId) + ",\"purchaseState\":0,\"purchaseToken\":" + Quote(token) + "}";
            string payload = "{\"json\":" + Quote(json) + ",\"signature\":\"\"}";
            return "{\"Store\":\"GooglePlay\",\"TransactionID\":" + Quote(transactionId) + ",\"Payload\":" + Quote(payload) + "}";
        }

        private sealed class Controller : IStoreController
        {
            private readonly IStoreListener listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    Debug.Log("[IAP] purchase of an unavailable product");
                    Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                if (!PayForPurchases)
                {
                    Debug.Log("[IAP] " + product.definition.id + " not paid");
                    Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
                    return;
                }
                transactions++;
                string transactionId = "GPA.0000-0000-0000-" + transactions.ToString("00000", CultureInfo.InvariantCulture);
                string token = "standin-token-" + transactions.ToString(CultureInfo.InvariantCulture);
                Debug.Log("[IAP] " + product.definition.id + " paid: " + transactionId);
                Post(() =>
                {
                    product.transactionID = transactionId;
                    product.receipt = Receipt(product, transactionId, token);
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }

            // A paid purchase here is complete when ProcessPurchase is called: nothing is left pending.
            public void ConfirmPendingPurchase(Product product)
            {
            }
        }

        private sealed class Extensions : IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return Extension<T>();
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Answers success a frame later and replays no purchase, where Unity's restore
                // calls ProcessPurchase again for the restored purchases.
                Post(() => callback(true));
            }

            /// <summary>
            /// The callback is neither kept nor called; in Unity it is called for a purchase
            /// deferred awaiting approval.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
            }

            // Nothing here signs or checks receipts with the key.
            public void SetPublicKey(string key)
            {
            }
        }
    }

    internal sealed class StandInStoreRunner : MonoBehaviour
    {
        private void Update()
        {
            StandInStore.RunPending();
        }
    }
}
