/*
 * Turns a cities reply into City objects with an empty third field and stores them in either the
 * current or the previous city model, chosen by the reply's previous flag.
 */
using UnityEngine;
using IQ.JSON;
using System.Collections.Generic;

namespace IQ
{
  public class IQCitiesController : ServerController
  {
    public IQCitiesController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
      IQCitiesResponse response = (IQCitiesResponse) aData;

      List<City> cities = new List<City>();

      foreach (var city in response.list)
      {
        City c = new City(city.name, city.score, string.Empty);
        cities.Add(c);
      }

      CityModel model = IQ.cityModel;
      if (response.previous)
          model = IQ.previousCityModel;

      model.SetData(cities);
    }
  }
}
