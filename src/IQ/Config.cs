/*
 * Holds game-wide settings as static state. This includes identifiers that callers assign through
 * properties, fixed platform and domain values, and asset bundle URLs built once when the class
 * loads. It also holds a string dictionary of launch parameters. That dictionary is filled lazily
 * from the query string of Application.srcValue on its first read, unless ParseConfig has already
 * replaced it with a JSON object's pairs. VerifyConfig checks the required properties after
 * callers have set them, and Init reports readiness through a callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IQ
{
    public static class Config
    {
        private static string _gameName;
        /// <summary>
        /// Defaults to "https", so PROTOCOL passes VerifyConfig unless a caller sets it to null.
        /// </summary>
        private static string _protocol = "https";

        private static string _appID;
        private static string _appNamespace;
        private static string _bundlePrefix;
        private static string _googleLicenceKey;

        public static bool DOWNLOAD_ASSETS_IN_EDITOR = true;
        public static string ASSET_HOST = "static.cardgame.example";

        public static string ACHIEVEMENT_BUNDLE_TAG = "graphics/achievements";
        public static string ACHIEVEMENT_DIR = "assets/resources/achievements/";

        /// <summary>
        /// These URLs are built once when the class is initialized, from ASSET_HOST and
        /// AssetBundleEnv. Field initializers run in order, so ASSET_HOST is already set here.
        /// Assigning ASSET_HOST later leaves both bundle URLs unchanged.
        /// </summary>
        public static string ACHIEVEMENT_BUNDLE_URL = "https://" + ASSET_HOST + "/static/bubbles/assets/AssetBundles/" + AssetBundleEnv + "/achievements";
        public static string THEME_BUNDLE_URL = "https://" + ASSET_HOST + "/static/bubbles/assets/AssetBundles/" + AssetBundleEnv + "/themes";
        public static string THEME_DIR = "assets/resources/themes/";


        public const string OG_OBJECT_URL = "https://cardgame.example";

        /// <summary>
        /// Logs an error naming every missing required setting and returns false. A missing licence
        /// key only warns, and that warning is skipped when a required key already failed. ENV
        /// always passes, because it returns a constant.
        /// </summary>
        static public bool VerifyConfig()
        {
            List<string> failed = new List<string>();
            List<string> failedOptional = new List<string>();
            if (Config.ENV == null) failed.Add("ENV");
            if (Config.GAME_NAME == null) failed.Add("GAME_NAME");
            if (Config.PROTOCOL == null) failed.Add("PROTOCOL");
            if (Config.APP_ID == null) failed.Add("APP_ID");
            if (Config.APP_NAMESPACE == null) failed.Add("APP_NAMESPACE");
            if (Config.BUNDLE_PREFIX == null) failed.Add("BUNDLE_PREFIX");
            if (Config.GOOGLE_LICENCE_KEY == null) failedOptional.Add("GOOGLE_LICENCE_KEY");
            if (failed.Count > 0)
            {
                Debug.LogErrorFormat("IQ.Config has invalid configuration. Verify keys: {0}", string.Join(",", failed.ToArray()));
                return false;
            }
            if (failedOptional.Count > 0)
            {
                Debug.LogWarningFormat("IQ.Config has optional configuration variables missing. Verify keys: {0}", string.Join (",", failedOptional.ToArray ()));
            }
            return true;
        }

        static public string AssetBundleEnv
        {
            get
            {
                return "Android";
            }
        }

        static public string ENV
        {
            get
            {
                return "android";
            }
        }

        static public string GAME_NAME
        {
            get
            {
                return _gameName;
            }
            set
            {
                _gameName = value;
            }
        }

        static public string PROTOCOL
        {
            get
            {
                return _protocol;
            }
            set
            {
                _protocol = value;
            }
        }

        static public string APP_ID
        {
            get
            {
                return _appID;
            }
            set
            {
                _appID = value;
            }
        }

        static public string APP_NAMESPACE
        {
            get
            {
                return _appNamespace;
            }
            set
            {
                _appNamespace = value;
            }
        }

        static public string BUNDLE_PREFIX
        {
            get
            {
                return _bundlePrefix;
            }
            set
            {
                _bundlePrefix = value;
            }
        }

        static public string GOOGLE_LICENCE_KEY
        {
            get
            {
                return _googleLicenceKey;
            }

            set
            {
                _googleLicenceKey = value;
            }
        }

        static public string TICKET
        {
            get
            {
                // Like BASEURL and CALLBACK, this throws KeyNotFoundException when SrcParams lacks
                // the key. The first such read may trigger URL parsing.
                return SrcParams["ticket"];
            }
        }

        static public string STATICDOMAIN
        {
            get
            {
                return "static.cardgame.example";
            }
        }
        static public string APIDOMAIN
        {
            get
            {
                return "cardgame.example";
            }
        }
        static public string BASEURL
        {
            get
            {
                return SrcParams["baseurl"];
            }
        }
        static public string CALLBACK
        {
            get
            {
                return SrcParams["callback"];
            }
        }
        static public string CLIENT_VERSION
        {
            get
            {
                return "1";
            }
        }

        /// <summary>
        /// Null until SrcParams is first read or ParseConfig runs. Once set, it is never parsed
        /// again, so whichever source fills it first stays until ParseConfig replaces it.
        /// </summary>
        static private Dictionary<string, string> _SrcParams = null;
        static public Dictionary<string, string> SrcParams
        {
            get
            {
                if (_SrcParams == null)
                {
                    PopulateConfig();
                }
                return _SrcParams;
            }
        }

        private static void PopulateConfig()
        {
            // Each match is a key=value pair preceded by ? or &. The key stops at & or =, and the
            // value stops at &, = or #. For "?a=1&b=x%20y#top" this yields a="1" and b="x y". For
            // "?a=&b" it yields only a="", because b has no '='.
            MatchCollection collection = Regex.Matches(Application.srcValue, @"[\?&](([^&=]+)=([^&=#]*))");
            _SrcParams = new Dictionary<string, string>(collection.Count);

            foreach (Match m in collection)
            {
                // Dictionary.Add throws ArgumentException if a key repeats, including keys that
                // only become equal after unescaping.
                _SrcParams.Add(Uri.UnescapeDataString(m.Groups[2].Value), Uri.UnescapeDataString(m.Groups[3].Value));
            }
        }

        /// <summary>
        /// Replaces the whole parameter dictionary with the JSON object's string pairs, discarding
        /// any URL-parsed values. Each key, but not its value, is passed to SELRANEX.Debug.Log.
        /// </summary>
        public static void ParseConfig(string aJSONConfig)
        {
            Dictionary<string, string> config;
            config = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(aJSONConfig);
            foreach (var x in config)
            {
                SELRANEX.Debug.Log("Config: " + x.Key);
            }
           
            _SrcParams = config;
        }

        /// <summary>
        /// Reports readiness synchronously: the callback runs with true before Init returns, and
        /// nothing is loaded.
        /// </summary>
        static public void Init(System.Action<bool> readyCallback)
        {
            readyCallback(true);
        }
    }
}
