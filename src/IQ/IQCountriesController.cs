/*
 * Converts a countries reply into Country objects built from each entry's country field, name and
 * score, then stores them in the current countries model, or in the previous one when the reply's
 * previous flag is set.
 */
using UnityEngine;
using System.Collections;
using IQ.JSON;
using System.Collections.Generic;

namespace IQ
{
  public class IQCountriesController : ServerController
  {
    public IQCountriesController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
      IQCountriesResponse response = (IQCountriesResponse) aData;

        IList<Country> countries = new List<Country>();

        foreach(var country in response.list)
        {
          Country c = new Country(country.country, country.name, country.score);
          countries.Add(c);
        }

        var model = IQ.countriesModel;
        if(response.previous)
          model = IQ.previousCountriesModel;

        model.SetData(countries);
    }
  }
}
