/*
 * Relays consume results: replies raise ConsumeSuccessEvent, and errors from the error manager
 * tagged consume raise ConsumeFailedEvent.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQConsumeController: ServerController
  {
    public delegate void HandleConsumeSuccess(IQConsumeResponse aResponse);
    public delegate void HandleConsumeFailed();
    public event HandleConsumeSuccess ConsumeSuccessEvent;
    public event HandleConsumeFailed ConsumeFailedEvent;

    public IQConsumeController(IQFront aIQ) : base(aIQ)
    {
      IQ.errorManager.ErrorEvent += HandleErrorEvent;
    }

    private void HandleErrorEvent(string aMethod, int aError, string aMessage)
    {
      if (aMethod != "consume")
        return;

      // Every error code raises the failed event; 5035 is listed apart only so that it skips the
      // warning log that other codes get.
      switch (aError)
      {
        // limit reached for today, user tries to buy the free item again
        case 5035:
          FireConsumeFailedEvent();
          break;
        default:
          FireConsumeFailedEvent();
          // The log names this class and method along with the error code and message.
          Debug.LogWarningFormat("[{0}.{1}]: Unhandled error {2}: {3}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, aError, aMessage);
          break;
      }
    }

    public override void DataReceived(Data aData)
    {
      IQConsumeResponse response = (IQConsumeResponse) aData;

      if (ConsumeSuccessEvent != null)
        ConsumeSuccessEvent(response);
    }

    private void FireConsumeFailedEvent()
    {
      if (ConsumeFailedEvent != null)
        ConsumeFailedEvent();
    }
  }
}
