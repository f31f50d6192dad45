/*
 * Exchanges an access token for a long-lived one. The request goes out as a longlivedaccesstoken
 * message; on reply the new token is stored in the Facebook manager before
 * LongLivedAccessTokenSuccessEvent is raised, so handlers see it already set, and errors tagged
 * with that method raise LongLivedAccessTokenFailedEvent without their details.
 */
using UnityEngine;
using IQ.JSON;
using SELRANEX;
using System;

namespace IQ
{
  public class IQLongLivedAccessTokenController : ServerController
  {
    public event Action<IQLongLivedAccessTokenResponse> LongLivedAccessTokenSuccessEvent;
    public event Action LongLivedAccessTokenFailedEvent;


    public IQLongLivedAccessTokenController(IQFront aIQ) : base(aIQ)
    {
        IQ.GetController<IQErrorController>().ErrorEvent += HandleErrorEvent;
    }

    private void HandleErrorEvent(string aMethod, int aError, string aMessage, Message aOriginalMessage = null)
    {
      if (aMethod != "longlivedaccesstoken")
        return;

      if (LongLivedAccessTokenFailedEvent != null)
        LongLivedAccessTokenFailedEvent();
    }

    public override void DataReceived(Data aData)
    {
      IQLongLivedAccessTokenResponse response = (IQLongLivedAccessTokenResponse) aData;

      // The response object is formatted into the debug log.
      SELRANEX.Debug.LogDebugFormat("Received long-lived Access Token ({0})", SELRANEX.Debug.cat.Server, response);

      IQ.facebookManager.SetAccessToken(response.access_token, true);

      if (LongLivedAccessTokenSuccessEvent != null)
        LongLivedAccessTokenSuccessEvent(response);
    }

    /// <summary>
    /// The generic overload returns the message unsent; the plain overload below sends it.
    /// </summary>
    public IQSingleMessage RequestLongLivedAccessToken<T>(string aAccessToken) where T: IQSingleMessage
    {
        IQLongLivedAccessTokenRequest data = new IQLongLivedAccessTokenRequest(aAccessToken);

        IQSingleMessage msg = new IQSingleMessage("longlivedaccesstoken", data);

      return msg;
    }

    public void RequestLongLivedAccessToken(string aAccessToken)
    {
        IQSingleMessage msg = RequestLongLivedAccessToken<IQSingleMessage>(aAccessToken);
      IQ.MakeRequest(msg);
    }
  }
}
