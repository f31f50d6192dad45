/*
 * Receives multidata replies, collects their key-value entries into a dictionary, writes them to
 * the data model in one SetValues call and then raises MultiDataSuccessEvent; errors tagged
 * multidata are forwarded through MultiDataFailedEvent.
 */
using UnityEngine;
using IQ.JSON;
using SELRANEX;
using System.Collections.Generic;

namespace IQ
{
  public class IQMultiDataController : ServerController
  {
    public delegate void HandleMultiDataSuccess(IQMultiDataResponse aResponse);
    public event HandleMultiDataSuccess MultiDataSuccessEvent;
    public event IQErrorController.ErrorDelegate MultiDataFailedEvent;


    public IQMultiDataController(IQFront aIQ) : base(aIQ)
    {
        IQ.errorManager.ErrorEvent += HandleErrorEvent;
    }

    private void HandleErrorEvent(string aMethod, int aError, string aMessage)
    {
      if (aMethod != "multidata")
        return;

      if (MultiDataFailedEvent != null)
          MultiDataFailedEvent(aMethod, aError, aMessage);
    }

    public override void DataReceived(Data aData)
    {
      IQMultiDataResponse response = (IQMultiDataResponse) aData;


      Dictionary<string, string> responses = new Dictionary<string, string>();

      // Dictionary.Add throws if two entries share a key or a key is null, so such a reply stops
      // before the model or event is reached.
      foreach (var entry in response.list)
          responses.Add(entry.key, entry.value);
	
	  IQ.dataModel.SetValues(responses);

      if (MultiDataSuccessEvent != null)
        MultiDataSuccessEvent(response);
    }
  }  
}
