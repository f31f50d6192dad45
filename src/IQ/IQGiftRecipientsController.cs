/*
 * Builds giftrecipients requests from a timespan and a type string; the generic overload only
 * returns the message, while the plain overload sends it through the server. Replies pass their
 * gift_recipients list to the gift model.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQGiftRecipientsController : ServerController
  {


    public IQGiftRecipientsController(IQFront aIQ) : base(aIQ)
    {
    }

    public void RequestGiftRecipients(int aTimespan, string aType)
    {
      IQSingleMessage msg = RequestGiftRecipients<IQSingleMessage>(aTimespan, aType);
      IQ.server.MakeRequest(msg);
    }

    public IQSingleMessage RequestGiftRecipients<T>(int aTimespan, string aType) where T: IQSingleMessage
    {
      IQGiftRecipientsRequest data = new IQGiftRecipientsRequest(aTimespan, aType);

      IQSingleMessage msg = new IQSingleMessage("giftrecipients", data);

      return msg;
    }

    public override void DataReceived(Data aData)
    {
      IQGiftRecipientsResponse response = (IQGiftRecipientsResponse) aData;

      IQ.giftModel.SetGiftRecipients(response.gift_recipients);
    }
  }
}
