/*
 * Holds the product list and a lookup of products by name, which is what the amount getters and
 * GetProduct use as the product ID. SetProducts stores the list, indexes it and then raises
 * ChangedEvent, which carries no details.
 */
using System.Collections.Generic;

using SELRANEX;

namespace IQ {
    public class ProductsModel : Model {
        public delegate void ChangedDelegate();

        public event ChangedDelegate ChangedEvent;

        IDictionary<string, Product> _productDictionary;

        public ProductsModel(IQFront aIQ) : base(aIQ) {
            _productDictionary = new Dictionary<string, Product>();
        }

        public IList<Product> products { get; private set; }

        public void SetProducts(IList<Product> aProducts) {
            products = aProducts;

            // Entries are added or overwritten but never removed. Names that only a previous list
            // had stay in the lookup until Reset. With duplicate names, the last product wins. A
            // null list throws here, after products has already been assigned.
            foreach (var product in products) {
                _productDictionary[product.name] = product;
            }

            if (ChangedEvent != null)
                ChangedEvent();
        }

        public Product GetProduct(string aProductID) {
            Product product = null;
            // An unknown ID logs a warning and returns null. The amount getters below return 0 for
            // unknown IDs instead.
            if (!_productDictionary.TryGetValue(aProductID, out product)) {
                Debug.LogWarning("Invalid product ID: " + aProductID);
            }
            return product;
        }

        public int GetAmount(string aProductID) {
            if (!_productDictionary.ContainsKey(aProductID))
                return 0;

            return _productDictionary[aProductID].amount;
        }

        public int GetAmountBought(string aProductID) {
            if (!_productDictionary.ContainsKey(aProductID))
                return 0;

            return _productDictionary[aProductID].amountBought;
        }

        public int GetAmountComplimentary(string aProductID) {
            if (!_productDictionary.ContainsKey(aProductID))
                return 0;

            return _productDictionary[aProductID].amountComplimentary;
        }

        /// <summary>
        /// Only the lookup is cleared, so products still returns the last list.
        /// </summary>
        public override void Reset() {
            if (_productDictionary != null)
                _productDictionary.Clear();
        }
    }
}
