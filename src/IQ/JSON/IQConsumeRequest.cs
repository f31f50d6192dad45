/*
 * Payload for consuming a product at a level; the initializer makes amount 1 for the parameterless
 * constructor ConsumeProduct uses, and the other constructor overwrites it.
 */
namespace IQ.JSON
{
    public class IQConsumeRequest : IQData
    {
        public string id;
        public int level;
        public int amount = 1;
        public bool allow_currency;
        
        public IQConsumeRequest()
        {
        }

        public IQConsumeRequest(string aProductID, int aLevel, int aAmount, bool aAllowCurrency)
        {
            id = aProductID;
            level = aLevel;
            amount = aAmount;
            allow_currency = aAllowCurrency;
        }
    }
}
