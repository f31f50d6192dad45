namespace IQ
{
    /// <summary>
    /// A country's score; globalrank is set by CountriesModel.
    /// </summary>
    public class Country
    {
        public string id;
        public string name;
        public int iq;
        public int globalrank;

        public Country(string aID, string aName, int aIQ)
        {
            id = aID;
            name = aName;
            iq = aIQ;
        }
    }
}
