/*
 * Requests that the server award an achievement and reports the result. RequestAwardAchievement
 * resolves the achievement ID from the achievements model, skips achievements the model already
 * marks as held, and sends an awardachievement message that also carries a user request; when
 * offline or not yet authenticated the message is queued with the request manager instead. Replies
 * raise AwardAchievementSuccessEvent, and error code 31801 raises AwardAchievementFailedEvent.
 */
using UnityEngine;
using System.Collections;
using IQ.JSON;
using SELRANEX;
using System.Collections.Generic;

namespace IQ
{

    public class IQAwardAchievementController : ServerController
  {
    public delegate void HandleAwardAchievementSuccess(IQAwardAchievementResponse aResponse);
    public delegate void HandleAwardAchievementFailed();
    public event HandleAwardAchievementSuccess AwardAchievementSuccessEvent;
    public event HandleAwardAchievementFailed AwardAchievementFailedEvent;

    public IQAwardAchievementController(IQFront aIQ) : base(aIQ)
    {
        IQ.errorManager.ErrorEvent += HandleErrorEvent;
    }

    public void RequestAwardAchievement(string aAchievementLabel, int aOrder = 0)
    {
      // The ID comes from the label together with aOrder, which defaults to 0, while the held
      // check below uses the label alone.
      int aAchievementId = IQ.achievementsModel.GetAchievementByLabelAndOrder(aAchievementLabel, aOrder).id;

      // if already achieved, resetting won't help
      if (IQ.achievementsModel.HasAchievement(aAchievementLabel))
      {
        SELRANEX.Debug.LogWarningFormat("Requested award has been granted already, ignoring request (achievement label: {0})", SELRANEX.Debug.cat.Server, aAchievementLabel);
        return;
      }

      IQAwardAchievementRequest data = new IQAwardAchievementRequest();
      data.id = aAchievementId;

        IQSingleMessageHTTPRequest msg = new IQSingleMessageHTTPRequest("awardachievement", data);
        // A user request is attached as an include on the same HTTP message.
        IList<IQSingleMessage> include = new List<IQSingleMessage>();
        include.Add(new IQSingleMessage("user", new IQUserRequest()));
        msg.include = include;

        if (IQ.server.IsOnline && IQ.authenticationModel.Authenticated)
        {
            IQ.MakeRequest(msg);
        }
        else
        {
          // we need to queue this message and later merge it into request
          IQ.requestManager.AddToQueue(msg);
        }
    }

    private void HandleErrorEvent(string aMethod, int aError, string aMessage)
    {
      switch (aError)
      {
        // This is the only error code that raises the failed event; it is matched whatever method
        // the error names.
        case 31801:
          FireAwardAchievementFailedEvent();
          break;
      }
    }

    public override void DataReceived(Data aData)
    {
      IQAwardAchievementResponse response = (IQAwardAchievementResponse) aData;

      if (AwardAchievementSuccessEvent != null)
        AwardAchievementSuccessEvent(response);
    }

    private void FireAwardAchievementFailedEvent()
    {
      if (AwardAchievementFailedEvent != null)
        AwardAchievementFailedEvent();
    }
  }
}
