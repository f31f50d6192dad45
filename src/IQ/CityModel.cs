/*
 * Keeps cities ranked by iq, highest first, with an index by city id. SetData and UpdateCityIQ
 * both go through UpdateRanks, which sorts into a new list, numbers the ranks from 1, refreshes
 * the index and raises ChangedEvent. GetCities returns the whole ranked list or its top entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IQ
{
    public class CityModel : Model
    {
        public CityModel(IQFront aIQ) : base(aIQ)
        {
            cities = new List<City>();
            _citiesDictionary = new Dictionary<string, City>();
        }

        public delegate void ChangedDelegate();
        public event ChangedDelegate ChangedEvent;

        public IList<City> cities { get; private set;}
        private IDictionary<string, City> _citiesDictionary;

        public void SetData(List<City> aCities)
        {
            cities = aCities;
            UpdateRanks();
        }

        public void UpdateCityIQ(string aID, int aNewIQ)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that is not indexed.
            var city = _citiesDictionary[aID];
            city.SetIQ(aNewIQ);
            _citiesDictionary[aID] = city;
            UpdateRanks();
        }

        private void UpdateRanks()
        {
            // OrderByDescending is a stable sort and ToList makes a new list, so the caller's list
            // keeps its order. With iq values 120, 130, 120, the 130 city gets rank 1 and the two
            // 120 cities get ranks 2 and 3 in their original order.
            cities = cities.OrderByDescending(x => x.iq).ToList();
            for (int i = 0; i < cities.Count; ++i)
            {
                cities[i].globalRank = i + 1;
                _citiesDictionary[cities[i].id] = cities[i];
            }

            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        public City GetCity(string aID)
        {
            return _citiesDictionary[aID];
        }

        public IList<City> GetCities(int aLimit = 0)
        {
            // A limit of 0 returns the stored list itself, not a copy.
            if(aLimit == 0)
            {
                return cities;
            }
            else if (aLimit > 0)
            {
                // A limit larger than the count returns every city.
                return cities.Take(aLimit).ToList<City>();
            }
            // Any negative limit throws.
            throw new Exception("Trying to get list with negative index");
        }

        /// <summary>
        /// Clears any stored data. Used when changing/unauthenticating users
        /// </summary>
        public override void Reset()
        {
            // After SetData, cities is the sorted list, not the one the caller passed in, so the
            // caller's list is not cleared here.
            if (cities != null)
            {
                cities.Clear();
            }

            if (_citiesDictionary != null)
            {
                _citiesDictionary.Clear();
            }
        }

    }
}
