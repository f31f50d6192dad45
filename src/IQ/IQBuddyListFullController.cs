/*
 * Sends a buddylistfull request through the server and, when the reply arrives, passes its list to
 * the players model as the buddy list.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQBuddyListFullController : ServerController
  {


    public IQBuddyListFullController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
      IQBuddyListFullResponse response = (IQBuddyListFullResponse) aData;
        IQ.playersModel.SetBuddyList(response.list);
    }

    public void RequestBuddyListFull()
    {
      IQBuddyListFullRequest data = new IQBuddyListFullRequest();

      IQSingleMessage msg = new IQSingleMessage("buddylistfull", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
