/*
 * Sends apprequest messages and routes the single matching reply to a callback. RequestApprequest
 * stores the caller's callback in _callback before sending, and DataReceived takes it, clears the
 * field and invokes it; a reply with no stored callback is only logged as unexpected.
 */
using UnityEngine;
using IQ.JSON;
using System;
using System.Collections.Generic;

namespace IQ
{
    public class IQApprequestController : ServerController
    {
        /// <summary>
        /// Holds at most one pending callback; a new request overwrites it, so an earlier caller is
        /// never called back.
        /// </summary>
        private Action<IQApprequestResponse> _callback;

        public IQApprequestController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQApprequestResponse response = (IQApprequestResponse)aData;
            if (_callback == null)
            {
                Debug.LogWarning("Unexpected apprequest response");
            }
            else
            {
                Action<IQApprequestResponse> callback = _callback;
                // Cleared before the call so a later stray reply is reported as unexpected.
                _callback = null;
                callback(response);
            }
        }

        public void RequestApprequest(string aContext, List<int> aTo, Action<IQApprequestResponse> aCallback)
        {
            if (_callback != null)
            {
                Debug.LogWarning("Another apprequest already active. Only one request at time is supported.");
            }
            _callback = aCallback;

            List<int> to = aTo;
            // A null recipient list is sent as an empty list.
            if (to == null)
                to = new List<int>();

            IQApprequestRequest request = new IQApprequestRequest(aContext, to);
            IQSingleMessage msg = new IQSingleMessage("apprequest", request);
            IQ.MakeRequest(msg);
        }
    }
}
