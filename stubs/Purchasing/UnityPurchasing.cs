// Stand-in for Unity IAP (UnityEngine.Purchasing): billing that answers unpaid. Initialisation succeeds with the
// products configured; every purchase fails as declined and no receipt exists. Only a test's own call to
// UnityPurchasing.CompletePurchaseForTest may make a purchase succeed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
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
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> m_Products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] more) => new ConfigurationBuilder();
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductDefinition(string id) { this.id = id; storeSpecificId = id; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; set; } = "";
        public string localizedPriceString { get; set; } = "";
        public decimal localizedPrice { get; set; }
        public string isoCurrencyCode { get; set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; } = true;
        public bool hasReceipt { get; internal set; }
        public Product(string id) { definition = new ProductDefinition(id); }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products;
        internal ProductCollection(List<Product> products) { m_Products = products; }
        public Product WithID(string id) => m_Products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        static IStoreListener s_Listener;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            s_Listener = listener;
            var store = new Store(listener, new ProductCollection(builder.m_Products));
            // OnInitialized is called at once, inside Initialize, before it returns, whereas Unity
            // IAP reports initialisation later, after contacting the store.
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests only: the store reports the product as paid and hands it to the listener's ProcessPurchase.</summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(Product product)
        {
            product.hasReceipt = true;
            return s_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener m_Listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, ProductCollection p) { m_Listener = listener; products = p; }
            public void InitiatePurchase(Product product)
            {
                Debug.Log("Purchase of " + product.definition.id + " declined: no billing here");
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
            /// <summary>
            /// The callback gets false at once, without any store contact, whereas Unity IAP
            /// reports the restore result after asking the App Store.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(false);
        }
    }
}
