/*
 * Receives server error replies, logs them with their method, message and code, and republishes
 * them as ErrorEvent for controllers that filter by method name.
 */
using UnityEngine;
using IQ.JSON;
using SELRANEX;

namespace IQ
{
    public class IQErrorController : ServerController
    {
        public delegate void ErrorDelegate(string aMethod, int aErrorCode, string aErrorMessage, Message aOriginalMessage = null);
        public event ErrorDelegate ErrorEvent;

        public IQErrorController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            // Without an original message the event carries null in its last argument.
            DataReceived(aData, null);
        }

        public override void DataReceived(Data aData, Message aMessage)
        {
            IQErrorResponse errorResponse = (IQErrorResponse)aData;

            // The format puts the error code last, in parentheses after the message.
            SELRANEX.Debug.LogWarningFormat("IQErrorController: Error for '{0}': {1} ({2})",
            SELRANEX.Debug.cat.Server,
            errorResponse.method,
            errorResponse.message,
            errorResponse.error);

            if (ErrorEvent != null)
                ErrorEvent(errorResponse.method, errorResponse.error, errorResponse.message, aMessage);
        }
    }
}
