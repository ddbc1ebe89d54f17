// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the products asked for and answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>
    /// The products the game asks the store for, with their types.
    /// </summary>
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Lists one product for each one asked for (title made from the id, e.g. "revival_pack" becomes
        /// "Revival Pack", priced "$0.99") and hands the store to the listener at once.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                string title = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(definition.id.Replace('_', ' '));
                string priceString = StandInStore.Price.ToString("$0.00", CultureInfo.InvariantCulture);
                products.Add(new Product(definition, new ProductMetadata(priceString, title, title, "USD", StandInStore.Price)));
            }
            StandInStore store = new StandInStore(listener, products.ToArray());
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store behind the billing stand-in. Nothing is ever paid, so every purchase fails, unless a
    /// test sets NextPurchaseSucceeds, which lets the next one purchase succeed. Callbacks run at once.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>
        /// Test hook only: the next purchase of a listed product succeeds, then this is false again.
        /// </summary>
        public static bool NextPurchaseSucceeds;

        /// <summary>
        /// The price the store lists every product at, in US dollars.
        /// </summary>
        public const decimal Price = 0.99m;

        // The non-consumables bought in this run, which a restore hands back.
        private static readonly List<Product> bought = new List<Product>();

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, Product[] all)
        {
            this.listener = listener;
            products = new ProductCollection(all);
        }

        public ProductCollection products { get; }

        /// <summary>
        /// Fails with PaymentDeclined (or ProductUnavailable for an id the store does not list).
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            Product product = Array.Find(products.all, p => p.definition.id == productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!NextPurchaseSucceeds)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            NextPurchaseSucceeds = false;
            if (product.definition.type == ProductType.NonConsumable)
            {
                bought.Add(product);
            }
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        /// <summary>
        /// Hands the non-consumables bought in this run back through ProcessPurchase (none unless a test let a
        /// purchase succeed).
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in bought.ToArray())
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            callback(true);
        }
    }
}
