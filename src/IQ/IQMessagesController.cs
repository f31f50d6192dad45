/*
 * Receives messages replies and hands the messages list to the players model as the user's own
 * messages.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQMessagesController : ServerController
  {


    public IQMessagesController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
      IQMessagesResponse response = (IQMessagesResponse) aData;
      IQ.playersModel.SetOwnMessages(response.messages);
    }
  }
}
