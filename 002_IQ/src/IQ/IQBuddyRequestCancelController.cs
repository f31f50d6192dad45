using UnityEngine;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Sends "buddyrequestcancel"; the reply is ignored.
    /// </summary>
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
      // Reuses the accept request type, so the user goes in author_id.
      IQBuddyRequestAcceptRequest data = new IQBuddyRequestAcceptRequest();
      data.author_id = aUserID;

      IQSingleMessage msg = new IQSingleMessage("buddyrequestcancel", data);

      IQ.server.MakeRequest(msg);
    }
  }
}
