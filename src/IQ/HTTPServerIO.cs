/*
 * Replies never reach a handler off the main thread. Each outcome is handed to Receive, which runs
 * it at once or holds it while EnableMessageHandlers is false, and setting the flag back to true
 * replays the held ones in arrival order. A failed request is turned into an IQErrorResponse for
 * the error controller instead of being parsed. A successful reply is parsed and handed to the
 * controller of its method, after any included replies the request asked for.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using IQ.JSON;
using SELRANEX;

namespace IQ
{
    /// <summary>
    /// Sends each IQ message as one HTTP POST of its wrapper (IQSingleMessageWrapper or
    /// IQListMessageWrapper) to the IQ back end, and hands the reply {"method":..,"data":..} to
    /// the controller of its method on the main thread. Included replies are handed on first,
    /// but only for the methods the request included.
    /// </summary>
    public class HTTPServerIO : ServerIO
    {
        /// <summary>
        /// {0} takes Config.PROTOCOL and {1} Config.APIDOMAIN, so the default base URL always ends
        /// in a slash.
        /// </summary>
        private const string address = "{0}://{1}/";
        /// <summary>
        /// A single static client is shared by every instance and every request.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        private IQFront _iq;
        /// <summary>
        /// Set to true in the constructor, so replies go straight to their handlers until a caller
        /// turns this off.
        /// </summary>
        private bool _enableMessageHandlers;
        /// <summary>
        /// Replies held back while message handlers are disabled.
        /// </summary>
        private List<Action> _bufferedResponses = new List<Action>();

        public HTTPServerIO(IQFront aIQ)
        {
            Debug.Log("Creating HTTPServerIO", Debug.cat.NETWORK);
            _iq = aIQ;
            // The checker's event is static, so each instance forwards every connection change to
            // its own ServerConnectedEvent.
            ConnectionChecker.ConnectionChangedEvent += HandleConnectionChangedEvent;
            EnableMessageHandlers = true;
        }

        public Action<bool> ServerConnectedEvent { get; set; }

        public IQFront IQ
        {
            get { return _iq; }
        }

        /// <summary>
        /// IQ_API_URL (e.g. http://127.0.0.1:4279/) points the client at another back end.
        /// </summary>
        public string URL
        {
            // Read on each access, so the environment variable is checked per request and, when
            // set, wins over the configured protocol and domain.
            get { return Environment.GetEnvironmentVariable("IQ_API_URL") ?? string.Format(address, Config.PROTOCOL, Config.APIDOMAIN); }
        }

        public bool EnableMessageHandlers
        {
            get { return _enableMessageHandlers; }
            set
            {
                // The flag is set before the replay so that replayed replies go straight to their
                // handlers instead of being buffered again.
                _enableMessageHandlers = value;
                if (value)
                {
                    // The buffer is copied and emptied first, so a reply buffered while the replay
                    // runs goes into the emptied list instead of the one being iterated.
                    Action[] buffered = _bufferedResponses.ToArray();
                    _bufferedResponses.Clear();
                    foreach (Action response in buffered)
                        response();
                }
            }
        }

        public bool IsOnline
        {
            // This reports ConnectionChecker's state, not whether the IQ back end itself answers.
            get { return ConnectionChecker.Instance.IsConnected; }
        }

        private void HandleConnectionChangedEvent(bool isConnected)
        {
            if (ServerConnectedEvent != null)
                ServerConnectedEvent(isConnected);
        }

        public void MakeRequest(Message aMessage)
        {
            // The cast throws InvalidCastException for any Message that is not an IQMessage.
            IQMessage message = (IQMessage)aMessage;
            IQMessage wrapper;
            // The included method names are kept so that HandleResponse dispatches only those. For
            // list messages this stays empty, so their included replies are never dispatched.
            IList<string> includes = new List<string>();

            if (message is IQSingleMessage)
            {
                IQSingleMessageWrapper singleWrapper = new IQSingleMessageWrapper(IQ, (IQSingleMessage)message);
                // For example, a purchase message that includes products and user gives
                // ["products", "user"].
                if (singleWrapper.include != null)
                {
                    foreach (IQSingleMessage include in singleWrapper.include)
                        includes.Add(include.method);
                }
                wrapper = singleWrapper;
            }
            else
            {
                // IQListMessage<T>: the wrapper is built for the same T.
                Type wrapperType = typeof(IQListMessageWrapper<>).MakeGenericType(message.GetType().GetGenericArguments());
                // Activator picks the wrapper constructor that takes (IQFront, message).
                wrapper = (IQMessage)Activator.CreateInstance(wrapperType, IQ, message);
            }

            string body = IQ.iqResponseController.GetJSON(wrapper);
            Debug.LogFormat(" ==> {0} {1}", Debug.cat.NETWORK, URL, body);
            // The inner message's method is passed, not the wrapper's, so a failure is reported
            // under the method the caller sent.
            Post(message.method, body, includes);
        }

        private void Post(string aMethod, string aBody, IList<string> aIncludes)
        {
            // The continuation runs on a thread-pool thread, so it only collects the outcome and
            // touches no model or handler.
            client.PostAsync(URL, new StringContent(aBody, Encoding.UTF8, "application/json")).ContinueWith(post =>
            {
                string reply = null;
                string error = null;
                // The code stays -1 when the request faulted or was canceled and no HTTP status
                // exists.
                int code = -1;
                if (post.IsFaulted || post.IsCanceled)
                {
                    // GetBaseException unwraps the AggregateException of the task to its innermost
                    // message.
                    error = post.Exception != null ? post.Exception.GetBaseException().Message : "Request canceled";
                }
                else
                {
                    code = (int)post.Result.StatusCode;
                    reply = post.Result.Content.ReadAsStringAsync().Result;
                    // A non-success status discards the body for dispatch. For example, a 500
                    // reply reaches HandleError with code 500 and the reason phrase as the error.
                    if (!post.Result.IsSuccessStatusCode)
                        error = post.Result.ReasonPhrase;
                }

                // The switch to the main thread happens before any controller or subscriber runs.
                Loom.QueueOnMainThread(() =>
                {
                    if (error != null)
                        Receive(() => HandleError(aMethod, code, error));
                    else
                        Receive(() => HandleResponse(reply, aIncludes));
                });
            });
        }

        private void Receive(Action aResponse)
        {
            if (!EnableMessageHandlers)
            {
                // Held until EnableMessageHandlers is set to true, which replays it.
                _bufferedResponses.Add(aResponse);
                return;
            }
            aResponse();
        }

        /// <summary>
        /// A failed request reaches the error controller, and so ErrorManager's subscribers, like
        /// an error reply for its method.
        /// </summary>
        private void HandleError(string aMethod, int aCode, string aError)
        {
            Debug.LogWarningFormat("Request failed (method: {0}, code: {1}, error: {2})", Debug.cat.NETWORK, aMethod, aCode, aError);
            IQErrorResponse response = new IQErrorResponse();
            response.method = aMethod;
            response.error = aCode;
            response.message = aError;
            // No original message exists for a transport or HTTP failure, so null is passed.
            IQ.errorController.DataReceived(response, null);
        }

        private void HandleResponse(string aResponse, IList<string> aIncludes)
        {
            Debug.LogFormat(" <== {0}", Debug.cat.NETWORK, aResponse);
            IQMessageResponse message = IQ.iqResponseController.GetMessage(aResponse);
            // A reply that does not parse is dropped, and no error event is raised for it.
            if (message == null)
            {
                Debug.LogWarningFormat("Could not parse reply to valid IQ message. Ignoring reply ('{0}')", Debug.cat.NETWORK, aResponse);
                return;
            }

            // Included replies go first, so the models they fill are already updated when the main
            // method's controller runs. Includes that were not requested are skipped.
            foreach (IQMessageResponse include in message.includes)
            {
                if (aIncludes.Contains(include.method))
                    Dispatch(include);
            }
            Dispatch(message);
        }

        private void Dispatch(IQMessageResponse aMessage)
        {
            // The controller is found from the reply's method. A method with no controller is
            // logged and dropped.
            IServerController controller = IQ.iqResponseController.GetController(aMessage);
            if (controller == null)
            {
                Debug.LogWarningFormat("Could not find controller for the message (method: '{0}')", Debug.cat.NETWORK, aMessage.method);
                return;
            }
            // The controller receives both the payload and the whole reply.
            controller.DataReceived(aMessage.data, aMessage);
        }

        public void CloseConnection()
        {
            // Nothing is held open between requests, so there is nothing to release.
            Debug.Log("[HTTPServerIO.CloseConnection()] Nothing to close: each request has its own connection.", Debug.cat.NETWORK);
        }

        public void SetEncryption(int aCryptKey)
        {
            // Any positive key is only logged and has no effect on requests.
            if (aCryptKey > 0)
                Debug.LogWarning("HTTPServerIO does not encrypt. Ignoring crypt key.", Debug.cat.NETWORK);
        }
    }
}
