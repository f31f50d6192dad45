/*
 * Loads and saves key-value data. LoadData bundles one load request per key into a single
 * multidata list message, and SaveData wraps one key and value in a data message; each generic
 * overload builds and returns the message unsent, and the plain overload sends it. Single data
 * replies are written to the data model.
 */
using UnityEngine;
using IQ.JSON;
using System.Collections.Generic;

namespace IQ
{
  public class IQDataController : ServerController
  {


    public IQDataController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
        IQDataResponse response = (IQDataResponse) aData;

        // Replies without a key are dropped, so nothing is written.
        if (response.key != null)
            IQ.dataModel.SetValue(response.key, response.value);
    }

    public void LoadData(string[] aKeys)
    {
        IQListMessage<IQDataLoadRequest> msg = LoadData<IQListMessage<IQDataLoadRequest>>(aKeys);
        IQ.MakeRequest(msg);
    }

    public IQListMessage<IQDataLoadRequest> LoadData<T>(string[] aKeys) where T : IQListMessage<IQDataLoadRequest>
    {
        List<IQDataLoadRequest> request = new List<IQDataLoadRequest>();
        // An empty key array still yields a multidata message with an empty list.
        foreach (string key in aKeys)
        {
            request.Add(new IQDataLoadRequest(key));
        }

        IQListMessage<IQDataLoadRequest> msg = new IQListMessage<IQDataLoadRequest>("multidata", request);
        return msg;
    }

    public void SaveData(string aKey, string aValue)
    {
        IQSingleMessage msg = SaveData<IQSingleMessage>(aKey, aValue);
        IQ.MakeRequest(msg);
    }

    public IQSingleMessage SaveData<T>(string aKey, string aValue) where T : IQSingleMessage
    {
        IQDataSaveRequest request = new IQDataSaveRequest(aKey, aValue);
        IQSingleMessage msg = new IQSingleMessage("data", request);
        return msg;
    }
  }
}
