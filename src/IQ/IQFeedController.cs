/*
 * Sends feed requests and delivers the one expected reply to a stored callback, which DataReceived
 * clears before invoking; a reply with nothing pending is only logged.
 */
using UnityEngine;
using IQ.JSON;
using System;

namespace IQ
{
    public class IQFeedController : ServerController
    {
        /// <summary>
        /// Only one callback is kept; starting a second request logs a warning and replaces the
        /// first, which then never runs.
        /// </summary>
        private Action<IQFeedResponse> _callback;

        public IQFeedController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQFeedResponse response = (IQFeedResponse)aData;
            if (_callback == null) {
                Debug.LogWarning("Unexpected feed response");
            } else {
                Action<IQFeedResponse> callback = _callback;
                // Cleared before the call so a later stray reply is reported as unexpected.
                _callback = null;
                callback(response);
            }
        }

        public void RequestFeed(string aContext, int? aTo, Action<IQFeedResponse> aCallback)
        {
            if (_callback != null)
            {
                Debug.LogWarning("Another feed request already active. Only one request at time is supported.");
            }
            _callback = aCallback;

            IQFeedRequest request = new IQFeedRequest();
            int? to = aTo;
            request.context = aContext;
            // A null aTo is sent as a null recipient.
            request.to = to;

            IQSingleMessage msg = new IQSingleMessage("feed", request);
            IQ.MakeRequest(msg);
        }
    }
}
