/*
 * Sends a buddyrequests message with a default-constructed request and, on reply, hands the
 * senders and receivers lists to the players model in one SetBuddyRequests call.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQBuddyRequestsController : ServerController
  {


    public IQBuddyRequestsController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
        IQBuddyRequestsResponse response = (IQBuddyRequestsResponse)aData;
        IQ.playersModel.SetBuddyRequests(response.request_senders, response.request_receivers);
    }

    public void RequestBuddyRequests(int aUserID)
    {
      IQBuddyRequestsRequest data = new IQBuddyRequestsRequest();

      IQSingleMessage msg = new IQSingleMessage("buddyrequests", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
