/*
 * Sends log messages to the server; each helper builds a typed payload and funnels through Log,
 * which wraps it in a log message. Replies are ignored.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQLogController : ServerController
  {


    public IQLogController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
    }

    public void Log(string aMessage, IQLogRequest.Type aLogType, AbstractLogData aLogData)
    {
      IQLogRequest request =  new IQLogRequest(aMessage, aLogType, aLogData);
      IQSingleMessage msg = new IQSingleMessage("log", request);

      IQ.MakeRequest(msg);
    }

    public void EventLog(string aMessage)
    {
      // Plain events carry no payload.
      Log(aMessage, IQLogRequest.Type.Sys_Info, null);
    }

    public void ClientInfo(string aMessage, string aData = "")
    {
      IQLogClientInfoData data = new IQLogClientInfoData(aMessage, aData);
      // Client info repeats the message both as log text and inside its payload.
      Log(aMessage, IQLogRequest.Type.Client_Info, data);
    }

    public void ClientDebug(string aDebugData)
    {
        IQLogClientDebugData data = new IQLogClientDebugData(aDebugData);
        // Debug and stat entries send an empty message text; their content lives only in the
        // payload.
        Log(string.Empty, IQLogRequest.Type.Client_Debug, data);
    }

    public void ClientStat(string aKey, int aValue)
    {
        IQLogClientStatData data = new IQLogClientStatData(aKey, aValue);
        Log(string.Empty, IQLogRequest.Type.Client_Stat, data);
    }

  }
}
