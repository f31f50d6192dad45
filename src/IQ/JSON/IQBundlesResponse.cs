/*
 * Bundle catalog response: each bundle has a title, a description, an id, a label, a price with
 * currency and provider, and the product amounts it grants. The constructor starts list empty
 * rather than null.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQBundlesResponse : IQData
    {
        public List<BundleInfo> list;

        public IQBundlesResponse()
        {
            list = new List<BundleInfo>();
        }

        public class BundleInfo
        {
            public string title;
            public string description;
            public string id;
            public string label;
            public float price;
            public string currency;
            public List<BundleProductInfo> products;
            public string provider;

            public class BundleProductInfo
            {
                public int amount;
                public string product;
            }
        }
    }
}
