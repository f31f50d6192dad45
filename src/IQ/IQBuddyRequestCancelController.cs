/*
 * Sends a buddyrequestcancel message carrying the given user ID as receiver_id, the same field the
 * buddyrequest message uses; DataReceived ignores the reply.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestCancelController : ServerController
  {


    public IQBuddyRequestCancelController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
    }

    public void RequestBuddyRequestCancel(int aUserID)
    {
      IQBuddyRequestCancelRequest data = new IQBuddyRequestCancelRequest();
      data.receiver_id = aUserID;

      IQSingleMessage msg = new IQSingleMessage("buddyrequestcancel", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
