/*
 * Lists free products with chips, gold, a limit string and a wait countdown;
 * FortuneModel.SetFreeProducts turns each into a FreeProduct.
 */
using System;
using System.Collections.Generic;
using IQ;
using SELRANEX;

[Serializable]
public class AServFreeProductsResponse : AServData
{
    [Serializable]
    public class FreeProduct
    {
        public int id;
        public long chips;
        public int gold;
        public string limit;
        public int waitsecondsleft;
    }
    
    public List<FreeProduct> list;
}
