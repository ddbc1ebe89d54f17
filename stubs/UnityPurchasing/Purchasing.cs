// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the products asked for and answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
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

    /// <summary>
    /// The store behind the billing stand-in. Nothing is ever paid, so every purchase fails, unless a
    /// test sets NextPurchaseSucceeds, which lets the next one purchase succeed. Callbacks run at once.
    /// </summary>
    public static class StandInStore
    {
        /// <summary>
        /// Test hook only: the next purchase of a listed product succeeds, then this is false again.
        /// </summary>
        public static bool NextPurchaseSucceeds;

        /// <summary>
        /// The price the store lists every product at, in US dollars.
        /// </summary>
        public const decimal Price = 0.99m;

        private static readonly List<Product> products = new List<Product>();
        private static readonly List<Product> bought = new List<Product>();

        /// <summary>
        /// Lists one product for each id (title made from the id, e.g. "revival_pack" becomes
        /// "Revival Pack", priced "$0.99"), then hands the list to onReady.
        /// </summary>
        public static void Initialize(IEnumerable<string> productIds, Action<List<Product>> onReady)
        {
            products.Clear();
            foreach (string id in productIds)
            {
                string title = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(id.Replace('_', ' '));
                string priceString = Price.ToString("$0.00", CultureInfo.InvariantCulture);
                products.Add(new Product(new ProductDefinition(id), new ProductMetadata(priceString, title, title, "USD", Price)));
            }
            onReady(new List<Product>(products));
        }

        /// <summary>
        /// Fails with "PaymentDeclined" (or "ProductUnavailable" for an id the store does not list).
        /// </summary>
        public static void Purchase(string productId, Action<Product> onSuccess, Action<Product, string> onFail)
        {
            Product product = products.Find(p => p.definition.id == productId);
            if (product == null)
            {
                onFail(null, "ProductUnavailable");
                return;
            }
            if (!NextPurchaseSucceeds)
            {
                onFail(product, "PaymentDeclined");
                return;
            }
            NextPurchaseSucceeds = false;
            bought.Add(product);
            onSuccess(product);
        }

        /// <summary>
        /// Hands back the products bought in this run (none unless a test let a purchase succeed).
        /// </summary>
        public static void Restore(Action<List<Product>> onDone)
        {
            onDone(new List<Product>(bought));
        }
    }
}
