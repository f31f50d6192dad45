namespace IQ
{
    /// <summary>
    /// A city's score; globalRank is set by CityModel.
    /// </summary>
    public class City
    {
        public string id;
        public int iq { get; private set; }
        public string name;
        public int globalRank;

        public City(string aID, int aIQ, string aName)
        {
            id = aID;
            iq = aIQ;
            name = aName;
        }

        public void SetIQ(int aIQ)
        {
            iq = aIQ;
        }
    }
}
