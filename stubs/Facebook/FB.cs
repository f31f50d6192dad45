// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB): a plain sign-in with one test user; every answer is built from the call's arguments.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { SEND, ASKFOR, TURN }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string aTokenString, string aUserId, IEnumerable<string> aPermissions)
        {
            TokenString = aTokenString;
            UserId = aUserId;
            Permissions = aPermissions.ToList();
        }
    }

    public static class FB
    {
        /// <summary>The stand-in's one test user; the stand-in game server knows it by this token.</summary>
        public const string TestUserId = "100000000000001";
        public const string TestUserName = "Test User";
        public const string TestUserToken = "STANDIN-TOKEN-100000000000001";

        /// <summary>The test user's friends who don't play yet: invitation token, name and user id.</summary>
        private static readonly string[][] _invitableFriends = { new[] { "INVITE-TOKEN-1", "Carla Diaz", "100000000000011" }, new[] { "INVITE-TOKEN-2", "Dirk Meyer", "100000000000012" }, new[] { "INVITE-TOKEN-3", "Eva Lind", "100000000000013" } };

        private static int _lastId;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(string appId, string clientToken = null, bool cookie = true, bool logging = true, bool status = true,
            bool xfbml = false, bool frictionlessRequests = true, string authResponse = null, string javascriptSDKLocale = "en_US",
            HideUnityDelegate onHideUnity = null, InitDelegate onInitComplete = null)
        {
            // Initialization is done at once and onInitComplete runs before Init returns, while
            // the Facebook SDK finishes initializing later and calls it then; appId and every
            // other option are ignored in this stub.
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>
        /// Empty in this stub, unlike the SDK, which logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        private static void LogIn(IEnumerable<string> aPermissions, FacebookDelegate<ILoginResult> aCallback)
        {
            // No login dialog shows: every permission asked is granted on top of those already
            // held, while the SDK lets the user decline and calls back only after the dialog
            // closes.
            var granted = new List<string>(AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.Permissions : new string[0]);
            granted.AddRange((aPermissions ?? new string[0]).Where(p => !granted.Contains(p)));
            AccessToken.CurrentAccessToken = new AccessToken(TestUserToken, TestUserId, granted);
            var result = new Result(new Dictionary<string, object> {
                { "access_token", TestUserToken }, { "user_id", TestUserId }, { "permissions", string.Join(",", granted) } });
            result.AccessToken = AccessToken.CurrentAccessToken;
            if (aCallback != null)
                aCallback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>"me" stands for the test user; a picture answers with the asked size, a POST with the new object's id, the test user's invitable friends with its list, any other edge with an empty list.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // No request leaves the process: the answer is built here and the callback runs before
            // API returns, while the SDK calls back once Facebook's Graph API has answered.
            string[] segments = query.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string id = segments.Length > 0 && segments[0] == "me" ? TestUserId : (segments.Length > 0 ? segments[0] : string.Empty);
            var answer = new Dictionary<string, object>();
            if (method == HttpMethod.POST)
                answer["id"] = (++_lastId).ToString();
            else if (segments.Length <= 1)
            {
                answer["id"] = id;
                if (id == TestUserId)
                    answer["name"] = TestUserName;
            }
            else if (segments[segments.Length - 1] == "picture")
            {
                var picture = new Dictionary<string, object> { { "url", string.Empty }, { "is_silhouette", true } };
                foreach (var pair in formData ?? new Dictionary<string, string>())
                    picture[pair.Key] = pair.Value;
                answer["data"] = picture;
            }
            else if (id == TestUserId && segments[segments.Length - 1] == "invitable_friends")
                answer["data"] = _invitableFriends.Select(f => new Dictionary<string, object> {
                    { "id", f[0] }, { "name", f[1] }, { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", string.Empty }, { "is_silhouette", true } } } } } }).ToList();
            else
                answer["data"] = new List<object>();
            if (callback != null)
                callback(new Result(answer));
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            AppRequest(message, to, null, null, null, data, title, callback);
        }

        /// <summary>Sends to the given ids (an invitable friend's token stands for its user id, which the answer gives); without ids there is no friend picker to choose with, so it answers cancelled.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Result result;
            if (to == null || !to.Any())
                result = new Result(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true };
            else
            {
                List<string> userIds = to.Select(t => _invitableFriends.Where(f => f[0] == t).Select(f => f[2]).DefaultIfEmpty(t).First()).ToList();
                result = new Result(new Dictionary<string, object> { { "request", (++_lastId).ToString() }, { "to", userIds } });
                result.RequestID = (string) result.ResultDictionary["request"];
                result.To = userIds;
            }
            if (callback != null)
                callback(result);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
            Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            // No share dialog shows, and toId, the texts, the picture and mediaSource are ignored;
            // the post counts as made at once, while the SDK waits for the user to share or
            // cancel.
            string postId = (++_lastId).ToString();
            var result = new Result(new Dictionary<string, object> { { "id", postId }, { "link", link == null ? string.Empty : link.ToString() } });
            result.PostId = postId;
            if (callback != null)
                callback(result);
        }

        /// <summary>The game was not opened through an app link, so the link is empty.</summary>
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            var result = new Result(new Dictionary<string, object>());
            result.Url = string.Empty;
            result.Extras = new Dictionary<string, object>();
            if (callback != null)
                callback(result);
        }
    }
}
