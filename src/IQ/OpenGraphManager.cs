/*
 * Publishes Facebook Open Graph actions. Action turns an object's parameters into a query string
 * and builds an object URL from a fixed host, the game name, the object name and that query. It
 * stores the URL back into the same dictionary under the object type key, then hands the
 * dictionary to the Facebook manager with a callback that logs the outcome and forwards the
 * result. Action subclasses fix the action name and object type (win/pot, win/fortune,
 * enter/location), and parameter subclasses fill the dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

namespace IQ
{
    public class OpenGraphManager
    {
        private IQFront _iq;

        public OpenGraphManager(IQFront aIQ)
        {
            _iq = aIQ;
        }

        public void Action(OpenGraphAction aOpenGraphAction, Action<IGraphResult> aCallback = null)
        {
            // Built before the URL entry is added, so the URL isn't part of its own query. The
            // dictionary is changed in place, so a second Action on the same object puts the
            // earlier URL into the query.
            string qs = ToQueryString(aOpenGraphAction.OpenGraphObjectParameters.parameters);
            Debug.LogFormat("Doing Facebook Action: {0} -> {1} (parameters: {2})", aOpenGraphAction.OpenGraphActionName, aOpenGraphAction.OpenGraphObjectType, qs);
            // With game name "g", object name "o" and query "NAME=Ace", the result is the host
            // followed by "/app/g/o?NAME=Ace"; an empty query leaves the URL ending in "?".
            string url = string.Format("{0}/app/{1}/{2}?{3}", "https://opengraph.example", Config.GAME_NAME, aOpenGraphAction.OpenGraphObjectParameters.ObjectName, qs);
            // The key is the object type, for example "pot" for OpenGraphActionWinPot, so the URL
            // travels alongside the object's own parameters.
            aOpenGraphAction.OpenGraphObjectParameters.parameters[aOpenGraphAction.OpenGraphObjectType] = url;

            // The result counts as success only if it isn't cancelled and Error is empty; either
            // way the outcome is logged first and then aCallback runs when it isn't null.
            _iq.facebookManager.Action(aOpenGraphAction.OpenGraphActionName, aOpenGraphAction.OpenGraphObjectParameters.parameters, delegate(IGraphResult result)
            {
                // This might return while we are inside a game, so global handling for it is needed.
                if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                    Debug.LogFormat("Successfully sent Facebook action (result: {0})", result);
                else
                    Debug.LogWarningFormat("Failed to send Facebook action (cancelled: {0}, error: {1}, result: {2})", result.Cancelled, string.IsNullOrEmpty(result.Error) ? string.Empty : result.Error, result);
                if(aCallback != null)
                    aCallback(result);
            });
        }

        private static string ToQueryString(IDictionary<string, string> source)
        {
            Debug.Log("To query string");
            return String.Join("&", source.Select(kvp => String.Format("{0}={1}", WWW.EscapeURL(kvp.Key), WWW.EscapeURL(kvp.Value))).ToArray());
        }

        /// <summary>
        /// Pairs an action name and an object type with the parameters that Action reads and then
        /// modifies.
        /// </summary>
        public abstract class OpenGraphAction
        {
            public string OpenGraphActionName;
            public string OpenGraphObjectType;
            public OpenGraphObjectParameters OpenGraphObjectParameters;

            public OpenGraphAction(string aOpenGraphActionName, string aOpenGraphObjectType, OpenGraphObjectParameters aOpenGraphObjectParameters)
            {
                OpenGraphActionName = aOpenGraphActionName;
                OpenGraphObjectType = aOpenGraphObjectType;
                OpenGraphObjectParameters = aOpenGraphObjectParameters;
            }
        }

        /// <summary>
        /// Each instance has its own parameters dictionary; ObjectName becomes the URL path segment
        /// after the game name.
        /// </summary>
        public abstract class OpenGraphObjectParameters
        {
            public string ObjectName;
            public IDictionary<string, string> parameters = new Dictionary<string, string>();

            protected OpenGraphObjectParameters(string aObjectName)
            {
                ObjectName = aObjectName;
            }
        }

        /// <summary>
        /// Sets four keys (SIZEDESCRIPTION, POTSIZE, HANDDESCRIPTION, IMAGE), which become the
        /// query string of the pot URL.
        /// </summary>
        public class OpenGraphObjectParametersPot : OpenGraphObjectParameters
        {
            public OpenGraphObjectParametersPot(string aObjectName, string aSizeDescription, string aPotSize, string aHandDescription, string aImage)
                : base(aObjectName)
            {
                parameters["SIZEDESCRIPTION"] = aSizeDescription;
                parameters["POTSIZE"] = aPotSize;
                parameters["HANDDESCRIPTION"] = aHandDescription;
                parameters["IMAGE"] = aImage;
            }
        }

        /// <summary>
        /// Fixes the action name "win" and the object type "pot".
        /// </summary>
        public class OpenGraphActionWinPot : OpenGraphAction
        {
            public OpenGraphActionWinPot(OpenGraphObjectParametersPot aOpenGraphObjectParameters)
                : base("win", "pot", aOpenGraphObjectParameters)
            {

            }
        }

        /// <summary>
        /// Sets the NAME and IMAGE keys for fortune objects.
        /// </summary>
        public class OpenGraphObjectParametersFortune : OpenGraphObjectParameters
        {
            public OpenGraphObjectParametersFortune(string aObjectName, string aName, string aImage)
                : base(aObjectName)
            {
                parameters["NAME"] = aName;
                parameters["IMAGE"] = aImage;
            }
        }

        public class OpenGraphActionWinFortune : OpenGraphAction
        {
            public OpenGraphActionWinFortune(OpenGraphObjectParametersFortune aOpenGraphObjectParameters)
                : base("win", "fortune", aOpenGraphObjectParameters)
            {

            }
        }

        /// <summary>
        /// Adds no keys, so the query string is empty and the dictionary ends up holding only the
        /// "location" URL entry.
        /// </summary>
        public class OpenGraphObjectParametersEnter : OpenGraphObjectParameters
        {
            public OpenGraphObjectParametersEnter(string aObjectName) :
                base(aObjectName)
            {

            }
        }

        /// <summary>
        /// Fixes the action name "enter" and the object type "location".
        /// </summary>
        public class OpenGraphActionEnterLocation : OpenGraphAction
        {
            public OpenGraphActionEnterLocation(OpenGraphObjectParametersEnter aOpenGraphObjectParameters)
                : base("enter", "location", aOpenGraphObjectParameters)
            {

            }
        }
    }
}
