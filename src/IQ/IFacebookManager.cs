using UnityEngine;
using System;
using System.Collections.Generic;
using SELRANEX;
using Facebook.Unity;

namespace IQ
{
    /// <summary>
    /// Contract for the social-network layer. The stored token exposed here is kept across app
    /// restarts, and IsLoggedIn is true exactly when it is non-empty.
    /// </summary>
    public interface IFacebookManager
    {
        IDictionary<string, string> AppLink { get; }

        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        
        string AccessToken { get; }
        bool IsAccessTokenLongLived { get; }

        void SetAccessToken(string aAccessToken, bool aLongLived = false);

        IEnumerable<string> Permissions { get; }

        /// <summary>
        /// aTo is an int recipient passed through to the backend request that picks the feed
        /// content.
        /// aTo is nullable and defaults to null.
        /// </summary>
        void PublishFeed(string aContext, int? aTo = null, Action<IShareResult> aCallback = null);

        void AppRequest(string aMessage, OGActionType aActionType, string aObjectId, string[] aTo, string aData = "", string aTitle = "", FacebookDelegate<IAppRequestResult> aCallback = null);
        /// <summary>
        /// Only the message is required. aData and aTitle default to empty strings, not null.
        /// </summary>
        void AppRequest(string aMessage, string[] aTo = null, List<object> aFilters = null, string[] aExcludeIds = null, int? aMaxRecipients = null, string aData = "",
            string aTitle = "", FacebookDelegate<IAppRequestResult> aCallback = null);
        /// <summary>
        /// Recipient strings are forwarded to the backend only when the first one is numeric.
        /// Recipients come as a List here, but as an array in AppRequest.
        /// </summary>
        void ApprequestByContext(string aContext, FacebookDelegate<IAppRequestResult> aCallback = null, List<string> aTo = null);

        void Action(string aAction, IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null);

        void Init(string aAppId, InitDelegate aInitCallback);
        void LogInWithReadPermissions(FacebookDelegate<ILoginResult> aLoginCallback = null, string[] aReadPermissions = null);
        void LogInWithPublishPermissions(FacebookDelegate<ILoginResult> aLoginCallback = null, string[] aPublishPermissions = null);
        void Logout();
        
        /// <summary>
        /// Uses GET when no method is given.
        /// </summary>
        void API(string aPath, HttpMethod aMethod = HttpMethod.GET, IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null);
        
        void GetAppLink(FacebookDelegate<IAppLinkResult> aCallback);
    }
}
