using SELRANEX;

namespace IQ
{
    /// <summary>
    /// Passes every error that IQErrorController receives on to ErrorEvent, whichever method it
    /// belongs to; subscribers filter by method name or code.
    /// </summary>
    public class ErrorManager
    {
        public delegate void ErrorDelegate(string aMethod, int aErrorCode, string aErrorMessage);
        public event ErrorDelegate ErrorEvent;

        private IQFront _iq;
        public IQFront IQ
        {
            get { return _iq; }
        }

        public ErrorManager(IQFront aIQ)
        {
            _iq = aIQ;
            IQ.GetController<IQErrorController>().ErrorEvent += HandleErrorEvent;
        }

        private void HandleErrorEvent(string aMethod, int aErrorCode, string aErrorMessage, Message aOriginalMessage = null)
        {
            Debug.LogFormat("ErrorManager: error {0} for '{1}': {2}", Debug.cat.NETWORK, aErrorCode, aMethod, aErrorMessage);

            if (ErrorEvent != null)
                ErrorEvent(aMethod, aErrorCode, aErrorMessage);
        }
    }
}
