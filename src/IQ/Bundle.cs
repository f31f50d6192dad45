using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// A purchasable bundle of products as the bundles reply describes it. price is the amount
    /// in currency, formatted with two decimals.
    /// </summary>
    public class Bundle
    {
        /// <summary>
        /// One product and how many units of it the bundle grants.
        /// </summary>
        public class BundleProductInfo
        {
            public int amount;
            public Product product;

            public BundleProductInfo(int aAmount, Product aProduct)
            {
                amount = aAmount;
                product = aProduct;
            }
        }

        public string id;
        public string title;
        public string description;
        public string price;
        public string currency;
        public List<BundleProductInfo> products;
        public string provider;

        /// <summary>
        /// The price as the store shows it; null until the product manager has it.
        /// </summary>
        public string FormattedPrice { get; set; }

        public Bundle(string aID, string aTitle, string aDescription, string aPrice, string aCurrency, List<BundleProductInfo> aProducts, string aProvider)
        {
            id = aID;
            title = aTitle;
            description = aDescription;
            price = aPrice;
            currency = aCurrency;
            products = aProducts;
            provider = aProvider;
        }
    }
}
