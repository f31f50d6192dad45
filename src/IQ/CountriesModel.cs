using System;
using System.Collections.Generic;
using System.Linq;

namespace IQ
{
    /// <summary>
    /// Manages country information.
    /// </summary>
    public class CountriesModel : Model
    {
        private IDictionary<string, Country> countriesDictionary;
        /// <summary>
        /// Name index filled in rank order. If two countries share a name, the lower-ranked one
        /// wins.
        /// </summary>
        private IDictionary<string, Country> countryNameDictionary;
        public CountriesModel(IQFront aIQ) : base(aIQ)
        {
            countries = new List<Country>();
            countriesDictionary = new Dictionary<string, Country>();
            countryNameDictionary = new Dictionary<string, Country>();
        }

        public delegate void ChangedDelegate();

        /// <summary>
        /// Event will be fired when content of model changed
        /// </summary>
        public event ChangedDelegate ChangedEvent;

        /// <summary>
        /// An ordered list of countries
        /// </summary>
        public IList<Country> countries { get; private set;}

        /// <summary>
        /// Sets list of countries and updates dedicated ranking table. Triggers CountriesModel::ChangedEvent
        /// </summary>
        public void SetData(IList<Country> aCountries)
        {
            // Ranks are recomputed on every set, and the stored list becomes a sorted copy, so the
            // caller's list is not reordered.
            countries = aCountries;
            UpdateRanks();
        }

        /// <summary>
        /// Allows updating specific country IQ and recalculates ranks.
        /// </summary>
        /// <param name="aID">Country ID</param>
        /// <param name="aNewIQ">New IQ for aID country.</param>
        public void updateCountryIQ(string aID, int aNewIQ)
        {
            // An unknown id throws KeyNotFoundException. Every rank is recomputed afterwards.
            var country = countriesDictionary[aID];
            country.iq = aNewIQ;
            countriesDictionary[aID] = country;
            UpdateRanks();
        }

        /// <summary>
        /// Gets country by ID
        /// </summary>
        /// <param name="aID">ID of country to get.</param>
        /// <returns>Country object with ID, name and global rank.</returns>
        public Country GetCountry(string aID)
        {
            // Unlike GetCountryByName, an unknown id throws instead of returning null.
            return countriesDictionary[aID];
        }

        /// <summary>
        /// Gets country by name
        /// </summary>
        /// <param name="aName">Name of country to get.</param>
        /// <returns>Country object with ID, name and global rank, or null if not available.</returns>
        public Country GetCountryByName(string aName)
        {
            // Null, empty or unknown names return null rather than throwing.
            if (!string.IsNullOrEmpty(aName) && countryNameDictionary.ContainsKey(aName))
            {
                return countryNameDictionary[aName];
            }
            return null;
        }

        /// <summary>
        /// Gets ordered list of countries.
        /// </summary>
        /// <param name="aLimit">Optional parameter to get top countries.</param>
        /// <returns>Ordered list of Country objects.</returns>
        public IList<Country> GetCountries(int aLimit = 0)
        {
            // 0 returns the live list itself; a positive value returns a copy of the top aLimit; a
            // negative value throws.
            if(aLimit == 0)
            {
                return countries;
            }
            else if (aLimit > 0)
            {
                return countries.Take(aLimit).ToList<Country>();
            }
            throw new Exception("Trying to get list with negative index");
        }

        private void UpdateRanks()
        {
            // Stable descending sort by iq, e.g. iq 110, 102, 102 get ranks 1, 2, 3, with the tied
            // pair kept in input order.
            countries = countries.OrderByDescending(x => x.iq).ToList();

            for (int i = 0; i < countries.Count; ++i)
            {
                countries[i].globalrank = i + 1;
                countriesDictionary[countries[i].id] = countries[i];
                countryNameDictionary[countries[i].name] = countries[i];
            }

            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        /// <summary>
        /// Clears any stored data. Used when changing/unauthenticating users
        /// </summary>
        public override void Reset()
        {
            if (countries != null)
            {
                countries.Clear();
            }

            if (countriesDictionary != null)
            {
                countriesDictionary.Clear();
            }

            if (countryNameDictionary != null)
            {
                countryNameDictionary.Clear();
            }
        }
    }
}
