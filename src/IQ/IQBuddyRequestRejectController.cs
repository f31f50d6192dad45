/*
 * Sends a buddyrequestreject message carrying the given user ID as author_id, matching the accept
 * controller; DataReceived ignores the reply.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestRejectController : ServerController
  {


    public IQBuddyRequestRejectController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
    }

    public void RequestBuddyRequestReject(int aUserID)
    {
      IQBuddyRequestRejectRequest data = new IQBuddyRequestRejectRequest();
      data.author_id = aUserID;

      IQSingleMessage msg = new IQSingleMessage("buddyrequestreject", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
