/*
 * Sends a buddyrequestaccept message carrying the given user ID in the author_id field;
 * DataReceived ignores the reply. The reject controller uses the same field.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestAcceptController : ServerController
  {


    public IQBuddyRequestAcceptController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
    }

    public void RequestBuddyRequestAccept(int aUserID)
    {
      IQBuddyRequestAcceptRequest data = new IQBuddyRequestAcceptRequest();
      data.author_id = aUserID;

      IQSingleMessage msg = new IQSingleMessage("buddyrequestaccept", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
