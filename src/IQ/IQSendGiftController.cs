/*
 * Both SendGift overloads end in one "sendgift" message. An error event for "sendgift" and a reply
 * with ok false both raise SendGiftFailedEvent, without details. An accepted reply removes the
 * reply's user_ids from the gift model's recipients, and only after that is SendGiftSuccessEvent
 * raised.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Sends a bundle as a gift to one or more users. On success the recipients are taken out of
    /// the gift model's recipients (the users who may still get a gift) before
    /// SendGiftSuccessEvent fires.
    /// </summary>
    public class IQSendGiftController : ServerController
    {
        public delegate void HandleSendGiftSuccess(IQSendGiftResponse aResponse);
        public delegate void HandleSendGiftFailed();
        public event HandleSendGiftSuccess SendGiftSuccessEvent;
        public event HandleSendGiftFailed SendGiftFailedEvent;

        public IQSendGiftController(IQFront aIQ) : base(aIQ)
        {
            IQ.errorManager.ErrorEvent += HandleErrorEvent;
        }

        public void SendGift(int aUserID, Bundle aBundle, string aType)
        {
            // A single user is sent as a one-element array, so both overloads build the same
            // request.
            SendGift(new int[] { aUserID }, aBundle, aType);
        }

        public void SendGift(int[] aUserIDs, Bundle aBundle, string aType)
        {
            // Only the bundle's id goes into the request.
            IQSendGiftRequest data = new IQSendGiftRequest(aUserIDs, aBundle.id, aType);
            IQSingleMessage msg = new IQSingleMessage("sendgift", data);
            IQ.MakeRequest(msg);
        }

        private void HandleErrorEvent(string aMethod, int aError, string aMessage)
        {
            if (aMethod != "sendgift")
                return;

            // The error code and message are dropped, because the failure event takes no
            // arguments.
            FireSendGiftFailedEvent();
        }

        public override void DataReceived(Data aData)
        {
            IQSendGiftResponse response = (IQSendGiftResponse)aData;
            if (!response.ok)
            {
                // A rejected gift leaves the recipients unchanged.
                FireSendGiftFailedEvent();
                return;
            }

            // The list is copied so the model's own list is not changed in place. A null list is
            // treated as empty.
            List<int> recipients = IQ.giftModel.giftRecipients != null ? new List<int>(IQ.giftModel.giftRecipients) : new List<int>();
            if (response.user_ids != null)
            {
                foreach (int userID in response.user_ids)
                    recipients.Remove(userID);
            }
            // The model is updated before the success event, so subscribers already see the
            // reduced recipients.
            IQ.giftModel.SetGiftRecipients(recipients);

            if (SendGiftSuccessEvent != null)
                SendGiftSuccessEvent(response);
        }

        private void FireSendGiftFailedEvent()
        {
            if (SendGiftFailedEvent != null)
                SendGiftFailedEvent();
        }
    }
}
