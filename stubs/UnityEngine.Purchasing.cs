// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security) with Google Play as the store: only
// the members that Purchaser.cs uses. No store is reached and it answers unpaid: a purchase fails
// and no product has a receipt, unless a test's own call records a purchase state.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>
    /// A product's store-specific IDs, by store name.
    /// </summary>
    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            byStore[store] = id;
        }

        public IEnumerator GetEnumerator()
        {
            return byStore.GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product(id, storeIDs.byStore.GetValueOrDefault(GooglePlay.Name, id), null));
            return this;
        }
    }

    public class Product
    {
        internal readonly string id;
        internal readonly string storeSpecificId;

        public Product(string id, string storeSpecificId, string receipt)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.receipt = receipt;
        }

        public bool availableToPurchase
        {
            // Always true in this stub; in Unity IAP it reflects whether the store offers the
            // product.
            get { return true; }
        }

        public string receipt { get; }

        public bool hasReceipt
        {
            get { return null != receipt; }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.Find(product => product.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Purchase states by Google Play product ID. Only a test's own call records one.
        /// </summary>
        public static readonly Dictionary<string, GooglePurchaseState> purchaseStates = new Dictionary<string, GooglePurchaseState>();

        /// <summary>
        /// Makes the builder's products, with a receipt where a purchase state is recorded.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization completes inside this call and never fails here, while Unity IAP
            // calls OnInitialized or OnInitializeFailed later, once the store answers.
            StoreController controller = new StoreController(listener, builder.products.ConvertAll(product =>
                new Product(product.id, product.storeSpecificId, receipt(product.storeSpecificId))));
            listener.OnInitialized(controller, controller);
        }

        /// <summary>
        /// The stand-in's own receipt format, which CrossPlatformValidator reads.
        /// </summary>
        internal static string receipt(string storeSpecificId)
        {
            return purchaseStates.TryGetValue(storeSpecificId, out GooglePurchaseState state)
                ? string.Join(";", GooglePlay.Name, Application.bundleIdentifier, storeSpecificId, state) : null;
        }

        private class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                string purchased = receipt(product.storeSpecificId);
                Debug.Log("Store: buy " + product.id + (null == purchased ? ": not paid" : ": paid"));
                if (null == purchased)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    // The returned PurchaseProcessingResult is ignored, so a Pending answer does
                    // not leave the purchase awaiting confirmation as it would in Unity IAP.
                    listener.ProcessPurchase(new PurchaseEventArgs(new Product(product.id, product.storeSpecificId, purchased)));
                }
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState
    {
        Purchased,
        Cancelled,
        Refunded
    }

    public class IAPSecurityException : Exception
    {
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.purchaseState = purchaseState;
        }

        public string productID { get; }
        public GooglePurchaseState purchaseState { get; }
    }

    /// <summary>
    /// Opaque key data; nothing decodes it.
    /// </summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[] { 0x5e, 0x13, 0xa7, 0x42, 0xc9, 0x08, 0x7d, 0xe1 };
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[] { 0x91, 0x2c, 0x66, 0xf0, 0x3b, 0xd4, 0x17, 0x8a };
        }
    }

    /// <summary>
    /// Reads the store stand-in's receipts for this bundle identifier; any other string throws.
    /// </summary>
    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        /// <summary>
        /// Both key arguments are ignored and no signature is checked, unlike Unity IAP's
        /// validator, which verifies a Google Play receipt against the public key.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string[] fields = (unityIAPReceipt ?? string.Empty).Split(';');
            if (4 != fields.Length || GooglePlay.Name != fields[0] || appBundleId != fields[1]
                || false == Enum.TryParse(fields[3], out GooglePurchaseState state) || false == Enum.IsDefined(state))
            {
                throw new IAPSecurityException();
            }

            return new IPurchaseReceipt[] { new GooglePlayReceipt(fields[2], state) };
        }
    }
}
