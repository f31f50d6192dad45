/*
 * Casts config replies to IConfigResponse and passes them whole to the config model.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQConfigController : ServerController
  {


    public IQConfigController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
      IQ.configModel.SetData((IConfigResponse) aData);
    }
  }
}
