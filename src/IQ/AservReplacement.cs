/*
 * Tracks whether the HTTP back end can be reached, using one hidden component that survives scene
 * loads, and defines request wrappers for IQ HTTP messages. Instance builds the probe URL and the
 * component on first use. Start then loops forever, running one check at a time. It waits 20
 * seconds after a success and 1 second otherwise. Each check races the request against a 5-second
 * timeout coroutine through the shared www field, and the static event fires only when the
 * connected state flips. The wrappers add an access token, app name, environment and Unix
 * timestamp to each message.
 */
using IQ.JSON;
using SELRANEX;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Debug = SELRANEX.Debug;

namespace IQ
{
    public class ConnectionChecker : MonoBehaviour
    {
        public delegate void ConnectionChangedDelegate(bool isConnected);
        /// <summary>
        /// Static, so handlers subscribed here hear every checker instance; it is raised only on
        /// transitions, never on every check.
        /// </summary>
        public static event ConnectionChangedDelegate ConnectionChangedEvent;

        /// <summary>
        /// The request in flight, shared by the check and timeout coroutines; whichever finishes
        /// first sets it to null, which tells the other to do nothing.
        /// </summary>
        WWW www;
        private bool _isConnected;
        public bool IsConnected
        {
            get { return _isConnected; }
            private set { _isConnected = value; }
        }

        private static string URL;
        /// <summary>
        /// Seconds a probe may run before the timeout coroutine disposes it and counts a failure.
        /// </summary>
        private const int TIMEOUT = 5;
        private const int INTERVAL = 20;
        private static ConnectionChecker _instance;
        /// <summary>
        /// Reading Instance is what creates the checker, so calling this once at startup starts the
        /// polling loop.
        /// </summary>
        public static void OnLoad()
        {
            if (Instance == null)
            {
                Debug.LogWarning("Could not initialize Connection Checker", Debug.cat.Network);
            }
            else
            {
                Debug.LogFormat("Initialized Connection Checker (GameObject: {0})", Debug.cat.Network, _instance.name);
            }
        }

		public static ConnectionChecker Instance {
			get {
				if (_instance == null) {
					// URL is built only when the instance is first created, so later changes to
					// Config or the environment variable have no effect.
					URL = string.Format ("{0}://{1}/{2}", Config.PROTOCOL, Config.APIDOMAIN, "/crossdomain.xml");
					// IQ_API_URL points the check at the HTTP back end in use.
					string apiURL = Environment.GetEnvironmentVariable ("IQ_API_URL");
					if (apiURL != null)
						URL = apiURL.TrimEnd ('/') + "/crossdomain.xml";
					GameObject gameObject = new GameObject (string.Format ("_{0}", MethodBase.GetCurrentMethod ().DeclaringType.Name));
					gameObject.hideFlags = HideFlags.DontSave;
					DontDestroyOnLoad (gameObject);
					_instance = gameObject.AddComponent<ConnectionChecker> ();
					DontDestroyOnLoad (_instance);
					// The starting state comes from the OS reachability flag, so the first
					// successful probe raises the event only if this started out false.
					_instance._isConnected = !(Application.internetReachability == NetworkReachability.NotReachable);
				}
				return _instance;
			}
		}

        private const int RETRY_ON_DISCONNECT = 2;
        /// <summary>
        /// Consecutive failed probes; a success resets it to zero.
        /// </summary>
        private int failedConnects = 0;

        /// <summary>
        /// Unity runs Start as a coroutine, so this loop lives as long as the component does.
        /// </summary>
        private IEnumerator Start()
        {
            ConnectionChangedEvent += HandleConnectionChangedEvent;

            Debug.LogFormat("[ConnectionChecker] Starting internet connection checks to {0}", Debug.cat.Network, URL);

            while (true)
            {
                // Waiting for the check to finish keeps the loop from overlapping its own probes.
                yield return StartCoroutine(CheckConnectionCoroutine());
                if (_isConnected)
                {
                    yield return new WaitForSeconds(INTERVAL);
                }
                else
                {
                    yield return new WaitForSeconds(1f);
                }
            }
        }

        /// <summary>
        /// Starts an extra probe outside the loop; it is skipped when one is already pending.
        /// </summary>
        public void CheckConnection()
        {
            StartCoroutine(CheckConnectionCoroutine());
        }

        private void HandleConnectionChangedEvent(bool isConnected)
        {
            Debug.LogWarningFormat("[ConnectionChecker] Network state changed to {0}", Debug.cat.Network, isConnected ? "connected" : "disconnected");
        }

        private IEnumerator CheckConnectionCoroutine()
        {
            if (www != null)
            {
                Debug.LogWarning("Pending network check already active. Skipping this check.", Debug.cat.Network);
                yield break;
            }

            www = new WWW(URL);
            WWW request = www;
            // The enumerator is kept so StopCoroutine cancels this exact timeout once the request
            // settles.
            var wwwTimeoutCoroutine = WWWTimeout(TIMEOUT);
            StartCoroutine(wwwTimeoutCoroutine);
            yield return www;

            // Let's check is there is something in the response...
            if (www == request && www.isDone && www.error == null)
            {
                failedConnects = 0;
                www = null;
                StopCoroutine(wwwTimeoutCoroutine);

                // Invoke if network state has changed
                if (!_isConnected)
                {
                    _isConnected = true;
                    if (ConnectionChangedEvent != null)
                    {
                        ConnectionChangedEvent(_isConnected);
                    }
                }
            }
            else if (www == request)
            {
                // Dispose object (reuse WWW isn't supported in every platform)
                www.Dispose();
                www = null;
                StopCoroutine(wwwTimeoutCoroutine);
                FailedCheck();
            }
        }

        private IEnumerator WWWTimeout(float aSeconds)
        {
            yield return new WaitForSeconds(aSeconds);
            if (www != null)
            {
                Debug.Log("[ConnectionChecker]: Timeout waiting for WWW to finish. Considering this as network failure.", Debug.cat.General);

                // Dispose object (reuse WWW isn't supported in every platform)
                www.Dispose();
                www = null;
                FailedCheck();
            }
        }

        /// <summary>
        /// While connected, a failure starts an immediate re-probe. For example, failedConnects
        /// goes 1, 2, then 3, which exceeds 2, so the state flips and the event fires. While
        /// disconnected it only counts, and the 1-second loop keeps probing.
        /// </summary>
        private void FailedCheck()
        {
            failedConnects++;
            if (_isConnected && failedConnects > RETRY_ON_DISCONNECT)
            {
                _isConnected = false;
                if (ConnectionChangedEvent != null)
                {
                    ConnectionChangedEvent(_isConnected);
                }
            }
            else if (_isConnected)
            {
                CheckConnection();
            }
        }

    }

    #region IQJSON

    /// <summary>
    /// Copies include only when the source message is already an HTTP request, and takes the token
    /// from the front's Facebook manager at construction time.
    /// </summary>
    public class IQSingleMessageWrapper : IQSingleMessageHTTPRequest
    {
        public string access_token;
        public string app = Config.GAME_NAME;
        public string env = Config.ENV;

        public IQSingleMessageWrapper(IQFront aIQ, IQSingleMessage aMessage)
            : base(aMessage.method, (IQData)aMessage.data)
        {
            if (aMessage is IQSingleMessageHTTPRequest)
            {
                include = ((IQSingleMessageHTTPRequest)aMessage).include;
            }
            access_token = aIQ.facebookManager.AccessToken;
        }

        public int ts
        {
            // Whole seconds since the Unix epoch in UTC, truncated to int; 100.9 seconds after the
            // epoch gives 100.
            get { return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; }
        }
    }

    /// <summary>
    /// Generic list counterpart of the single-message wrapper, filled the same way.
    /// </summary>
    public class IQListMessageWrapper<T> : IQListMessageHTTPRequest<T>
    {
        public string access_token;
        public string app = Config.GAME_NAME;
        public string env = Config.ENV;

        public IQListMessageWrapper(IQFront aIQ, IQListMessage<T> aMessage)
            : base(aMessage.method, aMessage.data)
        {
            if (aMessage is IQListMessageHTTPRequest<T>)
            {
                include = ((IQListMessageHTTPRequest<T>)aMessage).include;
            }
            access_token = aIQ.facebookManager.AccessToken;
        }

        public int ts
        {
            get { return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; }
        }
    }

    #endregion IQJSON

}
