using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Reports the result of sending the offline queue: QueueSuccessEvent with the reply, or
    /// QueueFailedEvent for an error on "queue".
    /// </summary>
    public class IQQueueController : ServerController
    {
        public delegate void HandleQueueSuccess(IQQueueResponse aResponse);
        public event HandleQueueSuccess QueueSuccessEvent;
        public event IQErrorController.ErrorDelegate QueueFailedEvent;

        public IQQueueController(IQFront aIQ) : base(aIQ)
        {
            IQ.errorManager.ErrorEvent += HandleErrorEvent;
        }

        private void HandleErrorEvent(string aMethod, int aError, string aMessage)
        {
            if (aMethod != "queue")
                return;

            if (QueueFailedEvent != null)
                QueueFailedEvent(aMethod, aError, aMessage);
        }

        public override void DataReceived(Data aData)
        {
            IQQueueResponse response = (IQQueueResponse)aData;

            if (QueueSuccessEvent != null)
                QueueSuccessEvent(response);
        }
    }
}
