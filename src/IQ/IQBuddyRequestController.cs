/*
 * Sends a buddyrequest message with the given user ID as receiver_id through the server. Replies
 * are cast to IQBuddyRequestResponse and go no further.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestController : ServerController
  {


    public IQBuddyRequestController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
        IQBuddyRequestResponse response = (IQBuddyRequestResponse) aData;
    }

    public void RequestBuddyRequest(int aUserID)
    {
      IQBuddyRequestRequest data = new IQBuddyRequestRequest();
      data.receiver_id = aUserID;

      IQSingleMessage msg = new IQSingleMessage("buddyrequest", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
