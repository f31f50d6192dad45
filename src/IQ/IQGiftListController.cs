/*
 * Builds giftlist requests from a timespan and user ID; the generic overload returns the message
 * unsent and the plain one sends it through the server. Replies pass their gifts to the gift
 * model.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
    public class IQGiftListController : ServerController
  {


    public IQGiftListController(IQFront aIQ) : base(aIQ)
    {
    }

    public void RequestGiftList(int aTimespan, int aUserID)
    {
      IQSingleMessage msg = RequestGiftList<IQSingleMessage>(aTimespan, aUserID);
      IQ.server.MakeRequest(msg);
    }

    public IQSingleMessage RequestGiftList<T>(int aTimespan, int aUserID) where T: IQSingleMessage
    {
      IQGiftListRequest data = new IQGiftListRequest(aTimespan, aUserID);

      IQSingleMessage msg = new IQSingleMessage("giftlist", data);

      return msg;
    }

    public override void DataReceived(Data aData)
    {
      IQGiftListResponse response = (IQGiftListResponse) aData;

      IQ.giftModel.SetGiftList(response.gifts);
    }
  }
}
