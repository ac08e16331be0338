// Stand-in for Unity In-App Purchasing (UnityEngine.Purchasing): a store that answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule {
        // Only tests set this: the store then pays for what is bought instead of refusing.
        public static bool PayForTests;
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    // Store-specific product ids, by store name.
    public class IDs : IEnumerable<KeyValuePair<string, string>> {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) ids[s] = id; }
        internal string For(string store) => ids.TryGetValue(store, out string id) ? id : null;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata {
        /// <summary>
        /// A fixed price for every product; in Unity IAP this string comes from the store, in the
        /// player's currency.
        /// </summary>
        public string localizedPriceString = "$0.01";
    }

    public class Product {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
    }

    public class ProductCollection {
        public Product[] all;
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class ConfigurationBuilder {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
            bool apple = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
            string storeId = storeIDs?.For(apple ? AppleAppStore.Name : GooglePlay.Name) ?? id;
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeId, type = type } });
            return this;
        }
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing {
        /// <summary>
        /// Calls OnInitialized at once, before returning, and never calls OnInitializeFailed; Unity
        /// IAP initializes asynchronously and reports success or failure later, from the store.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            var store = new Store(listener, builder.products.ToArray());
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, Product[] all) {
                this.listener = listener;
                products = new ProductCollection { all = all };
            }

            /// <summary>
            /// Refuses every purchase as PaymentDeclined unless PayForTests is set, and then calls
            /// ProcessPurchase at once without looking at its result; Unity IAP opens the store's
            /// payment flow and keeps a purchase answered Pending until it is confirmed.
            /// </summary>
            public void InitiatePurchase(Product product) {
                if (StandardPurchasingModule.PayForTests) {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Console.WriteLine("Store: purchase of " + product.definition.storeSpecificId + " refused (payment declined)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
            // Nothing was ever bought, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
