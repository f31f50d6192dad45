/*
 * Sends a buddyremove request naming the user as user_id; the reply is accepted and ignored, since
 * DataReceived does nothing.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQBuddyRemoveController : ServerController
  {


    public IQBuddyRemoveController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
    }

    public void RequestBuddyRemove(int aUserID)
    {
      IQBuddyRemoveRequest data = new IQBuddyRemoveRequest();
      data.user_id = aUserID;

      IQSingleMessage msg = new IQSingleMessage("buddyremove", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
