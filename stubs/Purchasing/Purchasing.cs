// Stand-in for Unity IAP (UnityEngine.Purchasing). The store knows the products the builder names,
// with the titles and prices of the host's catalogue (a product missing from it is unavailable);
// it answers every purchase unpaid through OnPurchaseFailed and every restore with false.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public bool enabled { get; internal set; } = true;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase => definition.enabled;
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all => list.ToArray();
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    /// <summary>A product's id in each store; this store sells by the product's own id, so they are not kept.</summary>
    public class IDs : IEnumerable
    {
        public void Add(string id, params string[] stores) { }

        public IEnumerator GetEnumerator() => Array.Empty<string>().GetEnumerator();
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Host side: the store's listing, product id to title and price.</summary>
        public static readonly Dictionary<string, (string title, string price)> catalogue = new Dictionary<string, (string, string)>();

        /// <summary>
        /// Initialization always succeeds in this stub, even when no product is in the catalogue,
        /// whereas Unity IAP reports NoProductsAvailable through OnInitializeFailed when none can
        /// be bought.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition definition in builder.products)
                store.Add(definition);
            Engine.Post(0, () => listener.OnInitialized(store, store));
        }

        internal static void Reset() => catalogue.Clear();

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener _listener;
            public ProductCollection products { get; } = new ProductCollection();

            public Store(IStoreListener listener) => _listener = listener;

            public void Add(ProductDefinition definition)
            {
                bool listed = catalogue.TryGetValue(definition.id, out var listing);
                definition.enabled = listed;
                products.list.RemoveAll(product => product.definition.id == definition.id);
                products.list.Add(new Product
                {
                    definition = definition,
                    metadata = new ProductMetadata
                    {
                        localizedTitle = listed ? listing.title : definition.id,
                        localizedPriceString = listed ? listing.price : string.Empty,
                    },
                });
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.list.Find(p => p.definition.id == productId);
                Debug.Log("[host] store asked to sell " + productId + "; it is not paid for");
                Engine.Post(0, () => _listener.OnPurchaseFailed(product, product == null || !product.definition.enabled
                    ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
            }

            public void FetchAdditionalProducts(HashSet<ProductDefinition> additional, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                foreach (ProductDefinition definition in additional)
                    Add(definition);
                Engine.Post(0, successCallback);
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void RestoreTransactions(Action<bool> callback) => Engine.Post(0, () => callback(false));
        }
    }
}
