/*
 * Sends acceptgift requests and turns the outcome into events. A reply arriving through
 * DataReceived is cast to IQAcceptGiftResponse and raised as AcceptGiftSuccessEvent, while an
 * error from the shared error manager tagged with the acceptgift method raises
 * AcceptGiftFailedEvent.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQAcceptGiftController: ServerController
  {
    public delegate void HandleAcceptGiftSuccess(IQAcceptGiftResponse aResponse);
    public delegate void HandleAcceptGiftFailed();
    public event HandleAcceptGiftSuccess AcceptGiftSuccessEvent;
    public event HandleAcceptGiftFailed AcceptGiftFailedEvent;


    public IQAcceptGiftController(IQFront aIQ) : base(aIQ)
    {
        IQ.errorManager.ErrorEvent += HandleError;
    }

    public void AcceptGift(int aGiftID)
    {
      // A single ID is wrapped in a one-element array, so both overloads send the same request
      // shape.
      AcceptGift(new int[]{ aGiftID });
    }

    public void AcceptGift(int[] aGiftIDs)
    {
      IQAcceptGiftRequest data = new IQAcceptGiftRequest(aGiftIDs);
      IQSingleMessage msg = new IQSingleMessage("acceptgift", data);
      IQ.server.MakeRequest(msg);
    }

    private void HandleError(string aMethod, int aErrorCode, string aErrorMessage)
    {
      if (aMethod != "acceptgift")
        return;

      if (AcceptGiftFailedEvent != null)
        AcceptGiftFailedEvent();
    }

    public override void DataReceived(Data aData)
    {
      IQAcceptGiftResponse response = (IQAcceptGiftResponse) aData;
      if(AcceptGiftSuccessEvent != null)
        AcceptGiftSuccessEvent(response);
    }

  }
}
