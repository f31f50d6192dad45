/*
 * Requests the bundle catalog and converts each reply entry into a Bundle, resolving every product
 * reference through the products model, before handing the whole list to the bundle model.
 */
using UnityEngine;
using System.Collections;
using IQ.JSON;
using System.Collections.Generic;

namespace IQ
{

  public class IQBundlesController : ServerController
  {

    public IQBundlesController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
        IQBundlesResponse response = (IQBundlesResponse)aData;
        
        IList<Bundle> bundles = new List<Bundle>();
        
        foreach (var item in response.list)
        {
            List<Bundle.BundleProductInfo> _productList = new List<Bundle.BundleProductInfo>();
            foreach (var _itemProduct in item.products)
            {
                // Each product entry pairs its amount with the product looked up by its identifier
                // in the products model.
                Bundle.BundleProductInfo _info = new Bundle.BundleProductInfo(_itemProduct.amount,IQ.productsModel.GetProduct(_itemProduct.product));
                _productList.Add(_info);
            }
            
            
            // The price is formatted with two decimals, so 4.5 becomes 4.50 in the current
            // culture's number format.
            Bundle _bundle = new Bundle(item.id, item.title, item.description, item.price.ToString("F2"), item.currency, _productList, item.provider);
            bundles.Add(_bundle);
        }

        IQ.bundleModel.SetBundles(bundles);
    }

    public void RequestBundles()
    {
        IQBundlesRequest request = new IQBundlesRequest();
        IQ.MakeRequest("bundles", request);
    }
  }
}
