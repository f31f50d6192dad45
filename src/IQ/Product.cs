namespace IQ
{
    /// <summary>
    /// A product and how many of it the own user holds, bought and received for free.
    /// </summary>
    public class Product
    {
        public string name;
        public int amount;
        public int amountBought;
        public int amountComplimentary;

        public Product(string aName, int aAmount, int aAmountBought, int aAmountComplimentary)
        {
            name = aName;
            amount = aAmount;
            amountBought = aAmountBought;
            amountComplimentary = aAmountComplimentary;
        }
    }
}
