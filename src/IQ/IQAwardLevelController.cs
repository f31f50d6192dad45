/*
 * Receives awardlevel replies and raises AwardLevelSuccessEvent with them; errors from the error
 * manager whose method is awardlevel are passed on unchanged through AwardLevelFailedEvent.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQAwardLevelController : ServerController
  {
    public delegate void HandleAwardLevelSuccess(IQAwardLevelResponse aResponse);
    public delegate void HandleAwardLevelFailed();
    public event HandleAwardLevelSuccess AwardLevelSuccessEvent;
    public event IQErrorController.ErrorDelegate AwardLevelFailedEvent;



    public IQAwardLevelController(IQFront aIQ) : base(aIQ)
    {
        IQ.errorManager.ErrorEvent += HandleErrorEvent;
    }

    private void HandleErrorEvent(string aMethod, int aError, string aMessage)
    {
        // Errors for any other method are ignored here.
        if (aMethod != "awardlevel")
            return;

        if (AwardLevelFailedEvent != null)
            AwardLevelFailedEvent(aMethod, aError, aMessage);
    }

    public override void DataReceived(Data aData)
    {
      IQAwardLevelResponse response = (IQAwardLevelResponse) aData;

      if (AwardLevelSuccessEvent != null)
        AwardLevelSuccessEvent(response);
    }
  }
}
