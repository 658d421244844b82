// Stand-in for Unity IAP (UnityEngine.Purchasing), the app store. Not the store: it initializes on
// the next frame with the products and prices of the catalog the scene sets (StoreCatalog); a
// purchase is printed and answers unpaid (OnPurchaseFailed), unless a test's own call sets
// StoreCatalog.PurchasesPay, when it answers paid (ProcessPurchase).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Initialize builds one Product per ConfigurationBuilder entry and prices it from
    /// StoreCatalog.prices. An entry with no price there is marked unavailable, and the posted
    /// answer is OnInitialized only if at least one product is available. InitiatePurchase reads
    /// PurchasesPay when it is called, and a purchase that does not pay always reports
    /// UserCancelled. Reset empties the catalog and turns paying off.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IPurchasingModule { }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId => id;
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        /// <summary>
        /// The string is built here from the currency code and the number, where Unity IAP gives
        /// the store's own formatted price. A product with no catalog price has a null code, so its
        /// string reads as a space and 0.
        /// </summary>
        public string localizedPriceString => isoCurrencyCode + " " + localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    /// <summary>The store's products and prices, as the scene sets them; and whether purchases pay.</summary>
    public static class StoreCatalog
    {
        internal static Dictionary<string, (decimal price, string currency)> prices = new Dictionary<string, (decimal, string)>();

        public static void SetPrice(string productId, decimal price, string isoCurrencyCode) => prices[productId] = (price, isoCurrencyCode);

        /// <summary>Only a test sets this; a purchase otherwise answers unpaid.</summary>
        public static bool PurchasesPay { get; set; }
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                bool pays = StoreCatalog.PurchasesPay;
                Player.Print("purchase " + product.definition.id + " (" + product.metadata.localizedPriceString + "): " + (pays ? "paid" : "unpaid"));
                PlayerLoop.Post(() =>
                {
                    if (pays) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                });
            }

            public T GetExtension<T>() where T : IStoreExtension => default;
        }

        internal static void Reset()
        {
            StoreCatalog.prices = new Dictionary<string, (decimal, string)>();
            StoreCatalog.PurchasesPay = false;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            foreach (var d in builder.products)
            {
                bool listed = StoreCatalog.prices.TryGetValue(d.id, out var p);
                store.products.all.Add(new Product
                {
                    definition = d,
                    availableToPurchase = listed,
                    metadata = new ProductMetadata { localizedPrice = p.price, isoCurrencyCode = p.currency }
                });
            }
            PlayerLoop.Post(() =>
            {
                if (store.products.all.Any(x => x.availableToPurchase)) listener.OnInitialized(store, store);
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }
    }
}
