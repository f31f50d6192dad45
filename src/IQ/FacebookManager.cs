/*
 * Wraps the Facebook Unity SDK behind IFacebookManager as a single shared instance, covering login
 * and logout, feed shares, app requests, Graph API calls, and app-link data gathered at init. The
 * access token, its user ID and a long-lived flag are cached in PlayerPrefs, and IsLoggedIn reads
 * that cache rather than the SDK. Feed shares and context app requests first ask backend
 * controllers on IQFront for their content, then open the SDK dialog. Each SDK result is logged
 * through IQLogController before the caller's callback runs. Init's callback fires only after the
 * app link has been read into AppLink.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SELRANEX;
using Facebook.Unity;
using Newtonsoft.Json;
using IQ.JSON;
using Debug = SELRANEX.Debug;

namespace IQ
{
    /// <summary>
    /// Handles Facebook Login/Logout and access token (obtained from Facebook SDK by logging in/out) cache.
    /// 
    /// Note that Facebook SDK caches long-lived (60 days) FB.AccessToken, but since we're using it to
    /// setup the short-lived access token (using FB.API) when we're not using the official sdk, we need
    /// to save it between game restarts and not let facebook manage the long-lived token. 
    /// Another reason is because the token we're getting from SDK when app starts is not the same as they type
    /// in the same day on "Get Token" Facebook app or website.
    /// 
    /// Once the user is logged in Facebook and if user never logs in Facebook, we'll remove the cache.
    /// </summary>
    public class FacebookManager : IFacebookManager
    {
        // Get AppLink through FB.GetAppLink(). If App has an Entry URL, URL can be passed to the game
        public IDictionary<string, string> AppLink { get; private set; }

        /// <summary>
        /// Reports the SDK's own init state, unlike IsLoggedIn, which reads the local cache.
        /// </summary>
        public bool IsInitialized { get { return FB.IsInitialized; } }

        /// <summary>
        /// Based only on the cached token in PlayerPrefs, so it can stay true across restarts. It
        /// can also be false while the SDK holds a token, until a login, an API call or
        /// SetAccessToken stores one.
        /// </summary>
        public bool IsLoggedIn { get { return !string.IsNullOrEmpty(AccessToken); } }

        /// <summary>
        /// PlayerPrefs key for the cached token; changing it makes previously saved tokens
        /// unreachable.
        /// </summary>
        private const string AccessTokenKey = "FacebookManager.AccessToken";

        /// <summary>
        /// Persisted in PlayerPrefs and saved immediately on each write; null is stored as an empty
        /// string, so reads never return null.
        /// </summary>
        public string AccessToken
        {
            get { return PlayerPrefs.GetString(AccessTokenKey, string.Empty); }
            private set
            {
                PlayerPrefs.SetString(AccessTokenKey, value ?? string.Empty);
                PlayerPrefs.Save();
            }
        }

        private const string AccessTokenUserIDKey = "FacebookManager.AccessTokenUserID";

        /// <summary>
        /// User ID the cached token belongs to, compared in InitCallback to detect that a different
        /// Facebook user is now signed in.
        /// </summary>
        private string AccessTokenUserID
        {
            get { return PlayerPrefs.GetString(AccessTokenUserIDKey, string.Empty); }
            set
            {
                PlayerPrefs.SetString(AccessTokenUserIDKey, value ?? string.Empty);
                PlayerPrefs.Save();
            }
        }

        private const string IsAccessTokenLongLivedKey = "FacebookManager.IsAccessTokenLongLived";

        /// <summary>
        /// Stored as 1 or 0 because PlayerPrefs has no bool, and any positive value reads as true.
        /// Every call within this class writes false.
        /// </summary>
        public bool IsAccessTokenLongLived
        {
            get { return PlayerPrefs.GetInt(IsAccessTokenLongLivedKey, 0) > 0; }
            private set
            {
                PlayerPrefs.SetInt(IsAccessTokenLongLivedKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Writes token, flag and user ID together so they stay consistent. The user ID comes from
        /// the SDK's current token, not from the caller. When the SDK has no token the ID becomes
        /// empty, and the next InitCallback then treats any signed-in SDK user as a different user.
        /// </summary>
        public void SetAccessToken(string aAccessToken, bool aLongLived = false)
        {
            Debug.LogFormat("Setting access token (access_token: {0}, long-lived: {1}, user-id: {2})", Debug.cat.Facebook,
                (aAccessToken ?? string.Empty), aLongLived,
                (Facebook.Unity.AccessToken.CurrentAccessToken != null ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : string.Empty));
            AccessToken = aAccessToken;
            IsAccessTokenLongLived = aLongLived;

            if (Facebook.Unity.AccessToken.CurrentAccessToken != null)
            {
                AccessTokenUserID = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
            }
            else
            {
                Debug.LogWarning("Unable to get user ID for the access token. Resetting user ID.", Debug.cat.Default);
                AccessTokenUserID = string.Empty;
            }
        }

        public IEnumerable<string> Permissions
        {
            get
            {
                // Returns an empty list rather than null when the SDK has no token.
                return Facebook.Unity.AccessToken.CurrentAccessToken != null ? Facebook.Unity.AccessToken.CurrentAccessToken.Permissions : new List<string>();
            }
        }

        private static FacebookManager _instance;
        private IQFront IQ { get; set; }
        private JsonSerializerSettings _serializerSettings;

        /// <summary>
        /// Private so that Create is the only way to build one; AppLink starts empty so
        /// InitCallback can add to it.
        /// </summary>
        private FacebookManager(IQFront aIQ)
        {
            IQ = aIQ;
            AppLink = new Dictionary<string, string>();
            _serializerSettings = new JsonSerializerSettings();
            _serializerSettings.NullValueHandling = NullValueHandling.Ignore;
            // Conversion errors are logged and marked handled, so deserialization with these
            // settings continues and the failing member keeps its default value.
            _serializerSettings.Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs e)
            {
                Debug.LogWarning(string.Format("Error converting value of {0}.{1}. Verify that value is properly assigned. Continuing with default value.", e.CurrentObject, e.ErrorContext.Member), Debug.cat.Facebook);
                e.ErrorContext.Handled = true;
            };
        }

        /// <summary>
        /// Later calls return the existing instance and ignore the new aIQ, so the first IQFront
        /// passed stays in use.
        /// </summary>
        public static IFacebookManager Create(IQFront aIQ)
        {
            if (_instance != null)
            {
                Debug.LogWarning("Trying to create multiple FacebookManagers", Debug.cat.Default);
                return _instance;
            }
            return (_instance = new FacebookManager(aIQ));
        }

        #region Feed

        /// <summary>
        /// Needs the cached token; without it the method returns without ever invoking aCallback.
        /// Otherwise the backend feed controller picks the feed content for aContext and the
        /// optional aTo, and OnFeedCallback opens the share dialog with it.
        /// </summary>
        public void PublishFeed(string aContext, int? aTo = null, Action<IShareResult> aCallback = null)
        {
            if (!IsLoggedIn)
            {
                Debug.LogWarning("Can't publish feed when user is not logged in to Facebook", Debug.cat.Facebook);
                return;
            }

            Action<IQFeedResponse> feedResponseClosure = delegate (IQFeedResponse aFeedResponse)
            {
                OnFeedCallback(aFeedResponse, aContext, aCallback);
            };

            IQ.iqResponseController.GetController<IQFeedController>().RequestFeed(aContext, aTo, feedResponseClosure);
        }
        
        /// <summary>
        /// Opens FB.FeedShare with the backend's fields and wraps aCallback so the outcome is
        /// logged first. A cancel or error is logged with the response method and PostId, and a
        /// PostId that parses as ulong is logged as a feed share with aContext. A non-numeric
        /// PostId logs nothing, and a missing PostId only warns. aCallback runs afterwards in every
        /// case, even with a null result.
        /// </summary>
        private void OnFeedCallback(IQFeedResponse aResponse, string aContext, Action<IShareResult> aCallback = null)
        {
            FacebookDelegate<IShareResult> shareMethodCallback = delegate(IShareResult result)
            {
                if (result != null)
                {
                    // log to IQ that we sent the message (Facebook only gives us the PostId, and with that we can get more details from Graph Api later when the server syncs these logs, but all of it is optional)
                    if(!string.IsNullOrEmpty(result.RawResult))
                    {
                        Debug.LogFormat("FacebookManager.LoggingCallback: Logging facebook Share (feed) to IQ Layer so that we can reference it later (result: {0})", Debug.cat.Facebook, result);
                    }

                    if(result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        // Collect information for the log
                        IQLogFacebookCancelData data = new IQLogFacebookCancelData(aResponse.method, result.PostId);
                        // Log
                        IQ.GetController<IQLogController>().Log("Canceled sending Facebook Share (feed)", IQLogRequest.Type.Facebook_Cancel, data);
                    }
                    else if(!string.IsNullOrEmpty(result.PostId))
                    {
                        ulong requestID = 0;
                        if(ulong.TryParse(result.PostId, out requestID))
                        {
                            IQLogFacebookFeedData data = new IQLogFacebookFeedData(requestID, aContext);
                            IQ.GetController<IQLogController>().Log(string.Format("Successfully sent Facebook Share (feed)", data), IQLogRequest.Type.Facebook_Feed, data);
                        }
                    }
                    else
                    {
                        Debug.LogWarningFormat("Successfully sent Facebook Feed, but result doesn't contain expected data (RawResult: {0})", Debug.cat.Facebook, result.RawResult);
                    }
                }
                if (aCallback != null)
                    aCallback(result);
            };


            // link and picture go through new Uri, so both must be absolute URIs or this throws
            // before the dialog opens.
            FB.FeedShare(aResponse.to, new Uri(aResponse.link), aResponse.name, aResponse.caption, aResponse.description, new Uri(aResponse.picture), string.Empty, shareMethodCallback);
        }

        #endregion

        #region Apprequest

        /// <summary>
        /// Needs the cached token and returns silently without it. Recipients go to the backend
        /// only if the first entry parses as int; all entries are then parsed and failures dropped,
        /// so ["12","x","7"] sends [12, 7]. The untouched list is also handed to
        /// OnApprequestCallback as a fallback.
        /// </summary>
        public void ApprequestByContext(string aContext, FacebookDelegate<IAppRequestResult> aCallback = null, List<string> aTo = null)
        {
            if (!IsLoggedIn)
            {
                Debug.LogWarning("Can't send apprequest when user is not logged in to Facebook", Debug.cat.Facebook);
                return;
            }

            // Null becomes an empty array so the closure always captures a non-null fallback list.
            string[] _to = aTo == null ? new string[] { } : aTo.ToArray();
            int _; bool isNumericFb = aTo != null && aTo.Count > 0 && int.TryParse(aTo[0], out _);

            Action<IQApprequestResponse> apprequestResponseClosure = delegate (IQApprequestResponse aApprequestResponse)
            {
                OnApprequestCallback(aApprequestResponse, aCallback, _to);
            };

            if (isNumericFb)
            {
                List<int> Fb_Ids = ParseIntArrayFromEnumerableString(_to).ToList();
                IQ.iqResponseController.GetController<IQApprequestController>().RequestApprequest(aContext, Fb_Ids, apprequestResponseClosure);
            }
            else
            {
                IQ.iqResponseController.GetController<IQApprequestController>().RequestApprequest(aContext, null, apprequestResponseClosure);
            }
        }
        
        /// <summary>
        /// Turns the backend reply into an SDK app request. A non-empty action_type selects the
        /// OpenGraph overload; otherwise the to/filters overload is used.
        /// </summary>
        private void OnApprequestCallback(IQApprequestResponse aResponse, FacebookDelegate<IAppRequestResult> aCallback, string[] aTo = null)
        {
            // True when exactly one of action_type and object_id is set; the request still goes
            // ahead after the warning.
            if((!string.IsNullOrEmpty(aResponse.action_type) && string.IsNullOrEmpty(aResponse.object_id))
                || (string.IsNullOrEmpty(aResponse.action_type) && !string.IsNullOrEmpty(aResponse.object_id)))
            {
                Debug.LogWarningFormat("Both action_type and object_id must be set (response: {0}).", Debug.cat.Facebook, aResponse);
            }

            List<object> filters = null;
            // An empty filters array is treated as no filters, so null reaches the SDK.
            if(aResponse.filters != null && aResponse.filters.Length > 0)
            {
                filters = new List<object>(aResponse.filters);
            }

            List<string> to = new List<string>();
            if(aResponse.to != null)
            {
                to.AddRange(aResponse.to.Select(delegate (ulong t) { return t.ToString(); }));
            }

            // Caller recipients are used only when the backend returned none. Backend to = [5]
            // with aTo = ["9"] gives ["5"], while backend to = null gives ["9"].
            if (aResponse.to == null || aResponse.to.Length == 0)
            {
                if (aTo != null)
                    to.AddRange(aTo);
            }

            if(!string.IsNullOrEmpty(aResponse.action_type))
            {
                OGActionType actionType = OGActionType.SEND;
                try
                {
                    // Case-insensitive, so "send" matches SEND.
                    actionType = (OGActionType) System.Enum.Parse(typeof(OGActionType), aResponse.action_type, true);
                }
                catch
                {
                    // An unknown name ends the method here, so no dialog opens and aCallback is
                    // never called.
                    Debug.LogErrorFormat("Unknown action type, ignoring appreqeust (action type: {0})", Debug.cat.Facebook, aResponse.action_type);
                    return;
                }

                // An empty recipient list is passed to the SDK as null rather than as an empty
                // array.
                AppRequest(aResponse.message, actionType, aResponse.object_id, to.Count == 0 ? null : to.ToArray(),
                    aResponse.data, aResponse.title, aCallback);

            }
            else
            {
                if (filters != null && to != null)
                {
                    Debug.LogWarning("Tried to send an FB apprequest with both To and Filters set. FB only allows one of these two at a time.", Debug.cat.Facebook);
                }

                // Exclude IDs and the recipient cap are never taken from the backend reply; both
                // go as null.
                AppRequest(aResponse.message, to.Count == 0 ? null : to.ToArray(), filters, null/*exclude ids*/, null/*max recipients*/,
                    aResponse.data, aResponse.title, aCallback);
            }

        }

        /// <summary>
        /// Logs the request, opens the SDK dialog for an OpenGraph action, and wraps aCallback so
        /// the result is logged before it runs.
        /// </summary>
        public void AppRequest(string aMessage, OGActionType aActionType, string aObjectId, string[] aTo, string aData = "", string aTitle = "",
            FacebookDelegate<IAppRequestResult> aCallback = null)
        {
            Debug.LogFormat("--> (FB.Apprequest): message: {0}, actionType: {1}, objectId: {2}, to: {3}, data: {4}, title: {5}", Debug.cat.Facebook,
                aMessage, aActionType, aObjectId ?? string.Empty, (aTo == null ? string.Empty : string.Join(",", aTo)), aData, aTitle);

            // A cancel or error logs aData under the "apprequest" method. Success logging needs
            // both RequestID and To; RequestID must parse as ulong, and To entries that don't
            // parse are dropped. A non-numeric RequestID logs nothing. aCallback runs in every
            // case, including a null result.
            FacebookDelegate<IAppRequestResult> apprequestCallback = delegate(IAppRequestResult result)
            {
                if (result != null)
                {
                    // log to IQ that we sent the message (Facebook only gives us the RequestId, and with that we can get more details from Graph Api later when the server syncs these logs, but all of it is optional)
                    if(!string.IsNullOrEmpty(result.RawResult))
                    {
                        Debug.LogFormat("FacebookManager.LoggingCallback: Logging facebook AppRequest to IQ Layer so that we can reference it later (result: {0})", Debug.cat.Facebook, result);
                    }

                    if(result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        // Collect information for the log
                        IQLogFacebookCancelData data = new IQLogFacebookCancelData("apprequest", aData);
                        // Log
                        IQ.GetController<IQLogController>().Log("Canceled sending Facebook AppRequest", IQLogRequest.Type.Facebook_Cancel, data);
                    }
                    else if(!string.IsNullOrEmpty(result.RequestID) && result.To != null)
                    {
                        ulong requestID = 0;
                        if(ulong.TryParse(result.RequestID, out requestID))
                        {
                            IQLogFacebookApprequestData data = new IQLogFacebookApprequestData(requestID, ParseUlongArrayFromEnumerableString(result.To), aMessage);
                            IQ.GetController<IQLogController>().Log(string.Format("Successfully sent Facebook AppRequest to {0}", data), IQLogRequest.Type.Facebook_Apprequest, data);
                        }
                    }
                    else
                    {
                        Debug.LogFormat("Successfully sent Facebook AppRequest, but result doesn't contain enough data. {0}", Debug.cat.Facebook, result);
                    }
                }
                if (aCallback != null)
                    aCallback(result);
            };

            FB.AppRequest(aMessage, aActionType, aObjectId, aTo, aData, aTitle, apprequestCallback);
        }
        /// <summary>
        /// Uses the same logging wrapper as the OpenGraph overload, but targets recipients through
        /// To, filters, exclude IDs and a recipient cap.
        /// </summary>
        public void AppRequest(string aMessage, string[] aTo = null, List<object> aFilters = null, string[] aExcludeIds = null, int? aMaxRecipients = null,
            string aData = "", string aTitle = "", FacebookDelegate<IAppRequestResult> aCallback = null)
        {
            // A missing cap appears as 0 in this log line only; the SDK still receives null.
            Debug.LogFormat("--> (FB.Apprequest): message: {0}, to: {1}, filters: {2}, excludeIds: {3}, maxRecipients: {4}, data: {5}, title: {6}", Debug.cat.Facebook,
                aMessage, (aTo == null ? string.Empty : string.Join(",", aTo)), (aFilters == null ? string.Empty : string.Join(",", aFilters.Select(delegate (object o) { return o.ToString(); }).ToArray())),
                (aExcludeIds == null ? string.Empty : string.Join(",", aExcludeIds)), ( !aMaxRecipients.HasValue ? 0 : aMaxRecipients), aData, aTitle);

            FacebookDelegate<IAppRequestResult> apprequestCallback = delegate(IAppRequestResult result)
            {
                if (result != null)
                {
                    // log to IQ that we sent the message (Facebook only gives us the RequestId, and with that we can get more details from Graph Api later when the server syncs these logs, but all of it is optional)
                    if(!string.IsNullOrEmpty(result.RawResult))
                    {
                        Debug.LogFormat("FacebookManager.LoggingCallback: Logging facebook AppRequest to IQ Layer so that we can reference it later (result: {0})", Debug.cat.Facebook, result);
                    }

                    if(result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        // Collect information for the log
                        IQLogFacebookCancelData data = new IQLogFacebookCancelData("apprequest", aData);
                        // Log
                        IQ.GetController<IQLogController>().Log("Canceled sending Facebook AppRequest", IQLogRequest.Type.Facebook_Cancel, data);
                    }
                    else if(!string.IsNullOrEmpty(result.RequestID) && result.To != null)
                    {
                        ulong requestID = 0;
                        if(ulong.TryParse(result.RequestID, out requestID))
                        {
                            IQLogFacebookApprequestData data = new IQLogFacebookApprequestData(requestID, ParseUlongArrayFromEnumerableString(result.To), aMessage);
                            IQ.GetController<IQLogController>().Log(string.Format("Successfully sent Facebook AppRequest to {0}", data), IQLogRequest.Type.Facebook_Apprequest, data);
                        }
                    }
                    else
                    {
                        Debug.LogFormat("Successfully sent Facebook AppRequest, but result doesn't contain enough data. {0}", Debug.cat.Facebook, result);
                    }
                }
                if (aCallback != null)
                    aCallback(result);
            };

            FB.AppRequest(aMessage, aTo, aFilters, aExcludeIds, aMaxRecipients, aData, aTitle, apprequestCallback);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Posts an OpenGraph action for the current user to the Graph path
        /// me/{namespace}:{action}, built from Config.APP_NAMESPACE. It goes through API, so API's
        /// token caching applies here too.
        /// </summary>
        public void Action(string aAction, IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null)
        {
            Debug.Log("Sending OpenGraph action: " + aAction, Debug.cat.Facebook);
            var path = string.Format("me/{0}:{1}", Config.APP_NAMESPACE, aAction);
            HttpMethod httpMethod = Facebook.Unity.HttpMethod.POST;
            API(path, httpMethod, aParameters, aCallback);
        }

        #endregion


        #region Login & Logout

		/// <summary>
		/// Held from Init until InitCallback has finished reading the app link.
		/// </summary>
		private InitDelegate _initCallback;
		/// <summary>
		/// Set while a login is pending; a non-null value blocks further logins until
		/// OnLoginCallback or Logout clears it.
		/// </summary>
		private FacebookDelegate<ILoginResult> _loginCallback;

        public enum FacebookWritePermissions { publish_actions };
        public enum FacebookReadPermissions { birthday, user_friends, user_location, email };
        
        /// <summary>
        /// Stores the caller's callback and hands InitCallback to FB.Init, so the caller is
        /// notified only after InitCallback's work is done.
        /// </summary>
        public void Init(string aAppId, InitDelegate aInitCallback)
        {
            Debug.Log("Init (Facebook SDK): " + aAppId, Debug.cat.Facebook);
            _initCallback = aInitCallback;

            FB.Init(aAppId, null, true, true, true, false, true, null, "en_US", null, InitCallback);
        }

        /// <summary>
        /// Runs after SDK init in a fixed order. It drops the cached token if the SDK user changed,
        /// calls FB.ActivateApp, then fetches the app link and fills AppLink before the init
        /// callback runs, so callers can read AppLink from that callback.
        /// </summary>
        public void InitCallback()
        {
            Debug.Log("Callback from Facebook SDK: InitCallback", Debug.cat.Facebook);

		    // If current logged in user has changed since last time we requested an access token,
		    // we need to request a new token. We also need this because value of AccessToken was
		    // set possibly to the cached version when we restarted app, but the user had closed
		    // the app before reinstalling and had logged in as another user, and FB.Api will
		    // still work, because of the new token it requested in FB.API because of the mismatch
		    // with useers.

		    if (Facebook.Unity.AccessToken.CurrentAccessToken != null && Facebook.Unity.AccessToken.CurrentAccessToken.UserId != AccessTokenUserID)
            {
                Debug.Log("User has logged in as another user from previous session. We reset our access token cache.", Debug.cat.Facebook);
                SetAccessToken(string.Empty, false);
            }

            FB.ActivateApp();

            GetAppLink(delegate(IAppLinkResult result)
            {
                // Without a URL, AppLink stays as it was and only the init callback runs.
                if (result != null && !string.IsNullOrEmpty(result.Url))
                {
                    // Url Contains four query string parameters
                    // you can read more about it on http://developers.facebook.com/docs/applinks/.
                    // These can be used to check that your app has created a valid link
                    //     "al_applink_data": {
                    //     "target_url":"folly://dev/webview?url=htttp://url",
                    //     "extras":{"fb_access_token":""},
                    //     "referrer_app_link": {
                    //               "target_url":"",
                    //               "url":"fb1111111://?myapp_referrer_data",
                    //               "app_name":"Facebook"}},
                    //     "ad_id":"<ad_id>",
                    //     "url":"fb111111://applink?event_type=ad"}"

                    Uri uri = new Uri(result.Url);
                    // Query pairs are added first, then every entry of the SDK's result dictionary
                    // with its value converted to a string.
                    IDictionary<string, string> queryStringDictionary = ParseQueryString(uri.Query) ?? new Dictionary<string, string>();
                    foreach(KeyValuePair<string, string> pair in queryStringDictionary)
                    {
                        AppLink.Add(pair);
                    }

                    foreach(KeyValuePair<string, object> pair in result.ResultDictionary)
                    {
                        AppLink.Add(pair.Key, pair.Value.ToString());
                    }
                }

                // Runs whether or not an app link was found.
                if (_initCallback != null)
                    _initCallback();
            });
        }

        /// <summary>
        /// Calling method this is mandatory to have every operation paramenters set before calling.
        /// </summary>
        /// <param name="aLoginCallback">Callback that will be call with login response events.</param>
        /// <param name="aReadPermissions">Read permissions requested at login.</param>
        public void LogInWithReadPermissions(FacebookDelegate<ILoginResult> aLoginCallback = null, string[] aReadPermissions = null)
        {
            Debug.LogFormat("Login to Facebook (FB.LogInWithReadPermissions (permissions: {0})", Debug.cat.Facebook,
                aReadPermissions == null ? string.Empty : string.Join(",", aReadPermissions));
            // A null aLoginCallback leaves _loginCallback null, so it does not block a second
            // login.
            if (_loginCallback != null)
            {
                Debug.LogWarning("Can't handle multiple Facebook logins simultaneously", Debug.cat.Default);
                return;
            }

            // Writes through _instance, which is the same object as this because Create allows
            // only one instance.
            _instance._loginCallback = aLoginCallback;

            // The SDK login is queued with Loom.QueueOnMainThread rather than called directly, and
            // its result comes back through OnLoginCallback.
            Loom.QueueOnMainThread(() =>
            {
                FB.LogInWithReadPermissions(aReadPermissions, OnLoginCallback);
            });
        }

        /// <summary>
        /// Same flow and single-login guard as LogInWithReadPermissions, but requests publish
        /// permissions.
        /// </summary>
        public void LogInWithPublishPermissions(FacebookDelegate<ILoginResult> aLoginCallback = null, string[] aPublishPermissions = null)
        {
            Debug.LogFormat("Login to Facebook (FB.LogInWithPublishPermissions (permissions: {0})", Debug.cat.Facebook,
                aPublishPermissions == null ? string.Empty : string.Join(",", aPublishPermissions));
            if (_loginCallback != null)
            {
                Debug.LogWarning("Can't handle multiple Facebook logins simultaneously", Debug.cat.Default);
                return;
            }

            _instance._loginCallback = aLoginCallback;

            Loom.QueueOnMainThread(() =>
            {
                FB.LogInWithPublishPermissions(aPublishPermissions, OnLoginCallback);
            });
        }

        /// <summary>
        /// Success needs both FB.IsLoggedIn and a current SDK token, whose token string is cached
        /// as not long-lived. Any other outcome, including a cancelled dialog, clears the cache and
        /// logs the SDK out.
        /// </summary>
        private void OnLoginCallback(ILoginResult aResult)
        {
            if(FB.IsLoggedIn && Facebook.Unity.AccessToken.CurrentAccessToken != null)
            {
                Debug.Log("Successfully logged in to Facebook.", Debug.cat.Facebook);
                SetAccessToken(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, false);
            }
            else
            {
                Debug.LogWarning("Could not login to Facebook. Forcing logout.", Debug.cat.Facebook);
                SetAccessToken(string.Empty, false);
                FB.LogOut();
            }

            if (_instance == null)
            {
                Debug.LogWarning("Received OnLoginCallback request, but FacebookManager._instance is null for some reason!", Debug.cat.Default);
                return;
            }

            FacebookDelegate<ILoginResult> loginCallback = _instance._loginCallback;
            // Cleared before the call so the next login can proceed, including one started from
            // within the callback itself.
            _instance._loginCallback = null;
            if(loginCallback != null)
            {
                loginCallback(aResult);
            }
        }
        
        /// <summary>
        /// Logs the SDK out and drops any pending login callback so it never runs. It then clears
        /// the cached token, user ID and long-lived flag.
        /// </summary>
        public void Logout()
        {
            Debug.Log("Logout (Facebook SDK)", Debug.cat.Facebook);

            FB.LogOut();

            if(_instance != null && _instance._loginCallback != null)
            {
                Debug.LogWarning("Login callback is set, but logout was called. Previous login callback will not be run or it is still running.", Debug.cat.Default);
                _instance._loginCallback = null;
            }

            // Remove last session
            SetAccessToken(string.Empty, false);
        }

        #endregion

        #region API

        /// <summary>
        /// Null parameters become an empty dictionary for logging, and an empty dictionary is sent
        /// to FB.API as null.
        /// </summary>
        public void API(string aPath, HttpMethod aMethod = HttpMethod.GET, IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null)
        {
            IDictionary<string, string> finalParameters = aParameters ?? new Dictionary<string, string>();

            Debug.LogFormat("FB.API {0} {1} ({2})", Debug.cat.Facebook, aMethod, aPath, finalParameters.Count > 0 ?
                string.Join(", ", finalParameters.Select(delegate(KeyValuePair<string, string> x) { return x.Key + ": " + x.Value; }).ToArray()) : "no params");

            FB.API(aPath, aMethod, delegate(IGraphResult aResult)
            {
                // Caches the SDK's token if none is cached yet, whatever the result. A Graph call
                // made while the SDK holds a session therefore turns IsLoggedIn true.
                if (string.IsNullOrEmpty(AccessToken) && Facebook.Unity.AccessToken.CurrentAccessToken != null)
                {
                    SetAccessToken(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, false);
                }
                
                if (aCallback != null)
                    aCallback(aResult);
            }, finalParameters.Count > 0 ? finalParameters : null);
        }

        #endregion

        #region AppLink

        /// <summary>
        /// Passes straight through to the SDK; InitCallback is its caller in this class.
        /// </summary>
        public void GetAppLink(FacebookDelegate<IAppLinkResult> aCallback)
        {
            FB.GetAppLink(aCallback);
        }

        #endregion

        #region Utils

        // Use for parsing query string from Game URL
        private IDictionary<string, string> ParseQueryString(string queryString)
        {
            // Splits a URL query into name/value pairs, and a name without "=" maps to an empty
            // string. For example, "?a=1&b" gives a = "1" and b = "".
            return Regex.Matches(queryString, "([^?=&]+)(=([^&]*))?")
                        .Cast<Match>()
                        .ToDictionary(x => x.Groups[1].Value, x => x.Groups[3].Value);
        }

        /// <summary>
        /// Parses each string with int.TryParse and keeps only the successes, in order. Values
        /// outside int range fail and are dropped, and null input gives an empty array.
        /// </summary>
        private int[] ParseIntArrayFromEnumerableString(IEnumerable<string> array)
        {
            if (array == null)
                return new int[] { };

            return array.Select(delegate (string str)
            {
                int result;
                bool parseSuccessful = int.TryParse(str, out result);
                return new { value = result, success = parseSuccessful };
            }).Where(pair => pair.success)
                .Select(pair => pair.value).ToArray();
        }

        /// <summary>
        /// Works like the int version but with ulong; it is used for the recipient IDs in app
        /// request results.
        /// </summary>
        private ulong[] ParseUlongArrayFromEnumerableString(IEnumerable<string> array)
        {
            if (array == null)
                return new ulong[] { };

            return array.Select(delegate (string str)
            {
                ulong result;
                bool parseSuccessful = ulong.TryParse(str, out result);
                return new { value = result, success = parseSuccessful };
            }).Where(pair => pair.success)
                .Select(pair => pair.value).ToArray();
        }

        #endregion
    }
}
