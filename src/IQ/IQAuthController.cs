/*
 * Performs the auth handshake and records its results. RequestAuth builds the request from config
 * and the Facebook app link and sends it; DataReceived copies the reply into the authentication
 * and score models, marks the session authenticated, schedules round-end notices and then raises
 * AuthSuccessEvent. Errors from the error controller tagged auth are forwarded as AuthFailedEvent.
 */
using UnityEngine;
using System.Collections;
using IQ.JSON;

namespace IQ
{

  public class IQAuthController: ServerController
  {
    public delegate void HandleAuthSuccess(IQAuthResponse aResponse);
    public event HandleAuthSuccess AuthSuccessEvent;
    public event IQErrorController.ErrorDelegate AuthFailedEvent;


    public IQAuthController(IQFront aIQ) : base(aIQ)
    {
        IQ.GetController<IQErrorController>().ErrorEvent += HandleErrorEvent;
    }

    private void HandleErrorEvent(string aMethod, int aError, string aMessage, Message aOriginalMessage = null)
    {
        if (aMethod != "auth")
            return;

        if (AuthFailedEvent != null)
            AuthFailedEvent(aMethod, aError, aMessage);
    }

    public override void DataReceived(Data aData)
    {
        IQAuthResponse response = (IQAuthResponse) aData;
        IQ.authenticationModel.Created = response.created;
        IQ.authenticationModel.RoundID = response.round_id;
        IQ.authenticationModel.WeeklyResetIn = response.weekly_reset_in;
        IQ.authenticationModel.Salt = response.salt;
        IQ.authenticationModel.Authenticated = true;
        IQ.scoreModel.PreviousTeamScore = response.previous_teamscore;

        // Schedules a warning 600 seconds before the weekly reset: with WeeklyResetIn 3600 it
        // fires after 3000 seconds reporting 600 left; with 600 or less no warning is scheduled.
        if (IQ.authenticationModel.WeeklyResetIn - 600 > 0)
            Loom.Current.StartCoroutine(FireRoundEndTime(IQ.authenticationModel.WeeklyResetIn - 600, 600));

        // The final notice always fires, after WeeklyResetIn seconds, reporting 0 left.
        Loom.Current.StartCoroutine(FireRoundEndTime(IQ.authenticationModel.WeeklyResetIn, 0));

        if (AuthSuccessEvent != null)
            AuthSuccessEvent(response);
    }

    public void RequestAuth(bool aIsRefresh, System.Collections.Generic.IList<IQSingleMessage> aInclude = null)
    {
        // Only a fresh login clears the stored salt; a refresh keeps it.
        if (!aIsRefresh)
      IQ.authenticationModel.Salt = string.Empty;

        IQAuthRequest request = new IQAuthRequest();
        request.app = Config.GAME_NAME;
        // int.Parse throws if the configured client version is not a plain integer.
        request.version = int.Parse(Config.CLIENT_VERSION);
        if (IQ.facebookManager.AppLink == null)
            request.ticket = string.Empty;
        else
        {
            if (!IQ.facebookManager.AppLink.TryGetValue("ticket", out request.ticket))
                request.ticket = string.Empty;
        }

        request.referrer = IQ.facebookManager.AppLink;
        request.refresh = aIsRefresh;

        IQSingleMessageHTTPRequest msg = new IQSingleMessageHTTPRequest("auth", request);
        msg.include = aInclude;
        IQ.MakeRequest(msg);
    }

    private IEnumerator FireRoundEndTime(int aDelay, int aLeftTime)
    {
      yield return new WaitForSeconds(aDelay);

      IQ.authenticationModel.FireRoundTimeLeftEvent(aLeftTime);
    }
  }
}
