/*
 * Sends award-level and consume requests to the server at once when it is online and
 * authenticated, and otherwise buffers them as timestamped queue items. When the connection
 * checker reports a connection and items are buffered, the whole buffer goes out as one "queue"
 * request, and _sentCount records how many items it held. A success event from the queue
 * controller then drops that many leading items, and a failure event leaves the buffer as it is.
 * Each buffered message also notifies its response controller with null data immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IQ.JSON;
using SELRANEX;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace IQ
{
    public class HTTPRequestManager : ServerController, IRequestManager
    {
        #region Queue
        /// <summary>
        /// Holds queued items in the order they were added; sent items are removed only when the
        /// queue call succeeds.
        /// </summary>
        private List<IQQueueRequest.QueueRequestItem> _queue;

        /// <summary>
        /// Number of leading queue items included in the last queue call.
        /// </summary>
        private int _sentCount;
        #endregion Queue

        /// <summary>
        /// _queue is created before the handlers are attached, so HandleConnectionChangedEvent
        /// never sees it null.
        /// </summary>
        public HTTPRequestManager(IQ.IQFront aIQ)
            : base(aIQ)
        {
            _queue = new List<IQQueueRequest.QueueRequestItem>();

            ConnectionChecker.ConnectionChangedEvent += HandleConnectionChangedEvent;
            IQ.GetController<IQQueueController>().QueueSuccessEvent += HandleQueueSuccessEvent;
            IQ.GetController<IQQueueController>().QueueFailedEvent += HandleQueueFailedEvent;
        }

        /// <summary>
        /// Leaves _queue and _sentCount untouched, so the failed batch stays buffered and goes out
        /// again, with anything added since, on the next reported connection.
        /// </summary>
        private void HandleQueueFailedEvent(string aMethod, int aError, string aMessage, Message aOriginalMessage)
        {
            Debug.LogWarning("Got error after sending queued commands. What do???");
            return;
        }

        private void HandleConnectionChangedEvent(bool isConnected)
        {
            // Flushes only when isConnected is true and something is buffered; a disconnect report
            // does nothing.
            if (isConnected && _queue.Count > 0)
            {
                ProcessQueue();
            }
        }

        private void HandleQueueSuccessEvent(IQ.JSON.IQQueueResponse aResponse)
        {
            // Removes only the items that were sent; items added while the queue call was in
            // flight stay queued.
            _queue.RemoveRange(0, Math.Min(_sentCount, _queue.Count));
            // Reset so that a success event without a fresh ProcessQueue removes nothing.
            _sentCount = 0;
        }

        /// <summary>
        /// An unknown level is logged and nothing is sent or queued; the message carries the
        /// level's id, not aAwardLevel, and includes products and user requests.
        /// </summary>
        public void RequestAwardLevel(int aAwardLevel)
        {
            BrainMeterLevel level = this.IQ.rewardModel.GetLevel(aAwardLevel);
            if (level == null) {
                SELRANEX.Debug.LogWarningFormat("Could not find specified award level (level: {0})", SELRANEX.Debug.cat.IQ, aAwardLevel);
                return;
            }
            IQAwardLevelRequest data = new IQAwardLevelRequest();
            data.id = level.id;
            IQSingleMessageHTTPRequest msg = new IQSingleMessageHTTPRequest("awardlevel", data);
            var include = new List<IQSingleMessage>();
            include.Add(new IQSingleMessage("products", new IQ.JSON.IQProductsRequest()));
            include.Add(new IQSingleMessage("user", new JSON.IQUserRequest()));
            msg.include = include;
            // Sends only when both online and authenticated; a queued message keeps just its
            // method and data, not its include list.
            if (this.IQ.server.IsOnline && this.IQ.authenticationModel.Authenticated) {
                this.IQ.MakeRequest(msg);
            }
            else {
                AddToQueue(msg);
            }
        }

        /// <summary>
        /// Consumes one unit (amount is fixed to 1) at aLevel and includes a products request,
        /// using the same send-or-queue rule as RequestAwardLevel.
        /// </summary>
        public void ConsumeProduct(string aProductID, int aLevel = 1)
        {
            IQConsumeRequest data = new IQConsumeRequest();
            data.id = aProductID;
            data.level = aLevel;
            data.amount = 1;
            IQSingleMessageHTTPRequest msg = new IQSingleMessageHTTPRequest("consume", data);
            var include = new List<IQSingleMessage>();
            include.Add(new IQSingleMessage("products", new IQ.JSON.IQProductsRequest()));
            msg.include = include;
            if (this.IQ.server.IsOnline && this.IQ.authenticationModel.Authenticated) {
                this.IQ.MakeRequest(msg);
            }
            else {
                AddToQueue(msg);
            }
        }

        public void AddToQueue(IQ.JSON.IQSingleMessage aMessage)
        {
            Debug.Log("AddToQueue: " + aMessage.method);
            // If aMessage.data isn't an IQData, this cast throws InvalidCastException before
            // anything is queued.
            var item = new IQQueueRequest.QueueRequestItem(aMessage.method, (IQData)aMessage.data);
            // Whole seconds since the Unix epoch in UTC, truncated by the int cast, so 90.7
            // seconds past the epoch gives 90.
            item.ts = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            _queue.Add(item);
            // Notifies the message's response controller with null data right after queueing,
            // before any server reply exists.
            IQ.iqResponseController.GetController(aMessage).DataReceived(null);
        }

        #region Queue

        private bool HasQueue { get { return _queue.Count > 0; } }

        private void ProcessQueue()
        {
            Debug.LogFormat("Processing queue. There are {0} items in queue.", _queue.Count);
            IQQueueRequest queueRequest = new IQQueueRequest();
            // Passes a copy, so later additions wait for the next queue call.
            queueRequest.list = new List<IQQueueRequest.QueueRequestItem>(_queue);
            // Lets HandleQueueSuccessEvent remove exactly this batch: with 3 items sent and 2
            // added before success, 3 are removed and 2 remain.
            _sentCount = _queue.Count;
            // No online or authentication check is made here; the only caller is the connection
            // handler.
            IQ.MakeRequest("queue", queueRequest);
        }
        #endregion Queue
    }
}
