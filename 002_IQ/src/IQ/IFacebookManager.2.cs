using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace IQ
{
	public interface IFacebookManager
	{
		IDictionary<string, string> AppLink { get; }
		bool IsInitialized { get; }
		bool IsLoggedIn { get; }
		string AccessToken { get; }
		bool IsAccessTokenLongLived { get; }
		IEnumerable<string> Permissions { get; }

		void SetAccessToken(string aAccessToken, bool aLongLived = false);
		/// <summary>
		/// aTo is nullable and defaults to null.
		/// </summary>
		void PublishFeed(string aContext, int? aTo = null, System.Action<IShareResult> aCallback = null);
		void Init(string aAppId, InitDelegate aInitCallback);
		void LogInWithReadPermissions(FacebookDelegate<ILoginResult> aLoginCallback = null, string[] aReadPermissions = null);
		void LogInWithPublishPermissions(FacebookDelegate<ILoginResult> aLoginCallback = null, string[] aPublishPermissions = null);
		void Logout();
		/// <summary>
		/// Only the message is required. aData and aTitle default to empty strings, not null.
		/// </summary>
		void AppRequest(string aMessage, string[] aTo = null, List<object> aFilters = null, string[] aExcludeIds = null, int? aMaxRecipients = null, string aData = "", string aTitle = "", FacebookDelegate<IAppRequestResult> aCallback = null);
		/// <summary>
		/// Recipients come as a List here, but as an array in AppRequest.
		/// </summary>
		void ApprequestByContext(string aContext, FacebookDelegate<IAppRequestResult> aCallback = null, List<string> aTo = null);
		void Action(string aAction, IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null);
		/// <summary>
		/// Uses GET when no method is given.
		/// </summary>
		void API(string aPath, HttpMethod aMethod = HttpMethod.GET, IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> callback = null);
		void GetAppLink(FacebookDelegate<IAppLinkResult> aCallback);
	}
}
