// Stand-in for the store's billing SDK (Unity IAP; a billing service, not rebuilt). It answers unpaid:
// a purchase ends cancelled by the user and a restore finds nothing, unless a host (a test's own call)
// has made a product paid with SetPaid. Answers arrive in the next frame. Prices it was not given are empty.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseFailureReason { UserCancelled, ProductUnavailable, PurchasingUnavailable, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class Product
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
        public string localizedPriceString { get; internal set; } = "";
        public bool hasReceipt { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        Product WithID(string id);
        void InitiatePurchase(string productId);
        void RestoreTransactions(Action<bool> callback);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance() { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Any(p => p.id == id)) products.Add(new Product { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

        /// <summary>Host (a test's own call): the store has the product as paid, or not.</summary>
        public static void SetPaid(string productId, bool isPaid)
        {
            if (isPaid) paid.Add(productId); else paid.Remove(productId);
        }

        /// <summary>Host: the store's localized price for the product.</summary>
        public static void SetPrice(string productId, string localizedPrice) { prices[productId] = localizedPrice; }

        /// <summary>Host: forgets paid products and prices.</summary>
        public static void Clear() { paid.Clear(); prices.Clear(); }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder.products);
            Later(() =>
            {
                if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(controller);
            });
        }

        static void Later(Action action) { UnityThreadHelper.Dispatcher.Dispatch(action); }

        sealed class Controller : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<Product> products;

            public Controller(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = products;
                foreach (Product p in products)
                {
                    p.hasReceipt = paid.Contains(p.id);
                    p.localizedPriceString = prices.TryGetValue(p.id, out string price) ? price : "";
                }
            }

            public Product WithID(string id) { return products.FirstOrDefault(p => p.id == id); }

            public void InitiatePurchase(string productId)
            {
                Product product = WithID(productId) ?? new Product { id = productId };
                Debug.Log("Store: purchase of " + productId + " asked");
                Later(() =>
                {
                    if (WithID(productId) == null) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                    if (!paid.Contains(productId)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); return; }
                    product.hasReceipt = true;
                    // The PurchaseProcessingResult the listener returns is ignored in this stub.
                    // In Unity IAP, a Pending result keeps the purchase open until it is
                    // confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                });
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: restore asked");
                Later(() =>
                {
                    foreach (Product p in products.Where(p => paid.Contains(p.id)))
                    {
                        p.hasReceipt = true;
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
                    }
                    // The callback always gets true in this stub, whereas Unity IAP passes false
                    // when the store's restore fails.
                    callback?.Invoke(true);
                });
            }
        }
    }
}
