/*
 * Product inventory response: each entry names a product with its amount, bought and complimentary
 * amounts, and soft and hard prices. list is typed IList but starts as an empty List.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQProductsResponse : IQData
    {
        public class ProductInfo
        {
            public string product;
            public int amount;
            public int amount_bought;
            public int amount_complimentary;
            public int soft_price;
            public int hard_price;
        }

        public IList<ProductInfo> list;

        public IQProductsResponse()
        {
            list = new List<ProductInfo>();
        }
    }
}
