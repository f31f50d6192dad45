/*
 * Logs its creation and returns a new ProductManager for the given front.
 */
using SELRANEX;

namespace IQ
{
    public static class ProductManagerFactory
    {
        public static IProductManager Create(IQFront aIQ)
        {
            Debug.Log("-- Creating product manager --", Debug.cat.NETWORK);
            return new ProductManager(aIQ);
        }
    }
}
