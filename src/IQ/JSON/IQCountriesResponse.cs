/*
 * Country ranking response: each entry has country and name strings, a score and an int n, plus a
 * previous flag.
 */
namespace IQ.JSON
{
    using System.Collections.Generic;

    public class IQCountriesResponse : IQData
    {
        public class Country
        {
            public string country;
            public string name;
            public int score;
            public int n;
        }

        public bool previous;
        public List<Country> list;
    }
}
