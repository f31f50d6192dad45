/*
 * City ranking response: city names with scores, plus a previous flag.
 */
namespace IQ.JSON
{
    using System.Collections.Generic;

    public class IQCitiesResponse : IQData
    {
        public class City
        {
            public string name;
            public int score;
        }

        public bool previous;
        public List<City> list;
    }
}
