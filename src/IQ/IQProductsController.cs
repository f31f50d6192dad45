/*
 * Turns each product entry of a products reply into a Product and replaces the products model's
 * whole list with the result.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Replaces the products model's products with the reply's.
    /// </summary>
    public class IQProductsController : ServerController
    {
        public IQProductsController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQProductsResponse response = (IQProductsResponse)aData;

            IList<Product> products = new List<Product>();
            // An empty reply list leaves the model with no products.
            foreach (IQProductsResponse.ProductInfo info in response.list)
            {
                products.Add(new Product(info.product, info.amount, info.amount_bought, info.amount_complimentary));
            }

            IQ.productsModel.SetProducts(products);
        }
    }
}
