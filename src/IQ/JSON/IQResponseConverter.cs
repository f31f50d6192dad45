/*
 * Turns server JSON replies into IQMessageResponse objects. ReadJson sends replies that have an
 * error key to HandleIQError. Otherwise it takes the payload from data or json and the method name
 * from method or iqcmd, wraps arrays under a list key, and collects known include keys from an
 * object payload. It then finds a response class named from the method by a reflection search,
 * falling back to IQData, and attaches a message for each include. Nested parsing uses private
 * settings that skip null values and log member errors and then continue. GetMessage is the entry
 * point; WriteJson undoes the list wrapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IQ.JSON
{
    using System.Reflection;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class IQResponseConverter : JsonConverter
    {
        /// <summary>
        /// Pairs an include key name with its token; an array token has already been wrapped under
        /// list.
        /// </summary>
        class IncludeWrapper
        {
            public string type;
            public JToken include; 

            public IncludeWrapper(string aType, JToken aInclude)
            {
                type = aType;
                include = aInclude;
            }
        }

        /// <summary>
        /// These settings hold no converters, so the nested DeserializeObject calls do not re-enter
        /// ReadJson.
        /// </summary>
        JsonSerializerSettings settings;

        //List containing possible includes
        private static List<string> _possibleIncludes = new List<string>() { "multidata", "countries", "cities", "achievements", "user", "products", "bundles", "rewards", "scores", "stats", "friends", "levels", "config" };

        public IQResponseConverter()
        {
            settings = new JsonSerializerSettings();
            //this should prevent deserialization of array/objects to null if values are not properly assigned
            settings.NullValueHandling = NullValueHandling.Ignore;
            // Marking the error as handled lets parsing go on, leaving the failed member at its
            // default value.
            settings.Error = (sender, e) =>
            {
                UnityEngine.Debug.LogWarning(String.Format("IQResponseConverter: Error converting value of {0}.{1}. Verify that value is properly assigned. Continuing with default value.", e.CurrentObject, e.ErrorContext.Member));
                e.ErrorContext.Handled = true;
            };
        }

        /// <summary>
        /// Claims every type; only the root object reaches ReadJson, because nested parsing uses
        /// the separate settings.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        /// <summary>
        /// Scans every type of every loaded assembly on each call and compares full names without
        /// regard to case; returns the first match, or null when nothing matches.
        /// </summary>
        public Type GetTypeByName(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.FullName.ToLower() == name.ToLower())
                        return type;
                }
            }
            return null;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JObject.Load expects the reader to be positioned at an object.
            var jo = JObject.Load(reader);

            // The error key is checked first, so an error reply needs no method or data key.
            if (jo["error"] != null)
            {
                return HandleIQError(objectType, existingValue, serializer, jo);
            }

            //it can be object or array
            JToken dataToParse = jo.Value<JToken>("data") ?? jo.Value<JToken>("json");
            // With ??, data is preferred over json and method over iqcmd when both are present.
            string method = jo.Value<string>("method") ?? jo.Value<string>("iqcmd");
            if (dataToParse == null)
            {
                UnityEngine.Debug.LogWarningFormat("Invalid reply from server. Could not find valid 'data' or 'json' key.");
                return null;
            }

            if (method == null)
            {
                UnityEngine.Debug.LogWarningFormat("Invalid reply from server. Could not find valid 'method' key.");
                return null;
            }

            List<IncludeWrapper> includes = new List<IncludeWrapper>();
            if (dataToParse.Type == JTokenType.Array)
            {
                // An array payload is wrapped so response classes can bind it to a list field; for
                // example [{"id":1}] becomes {"list":[{"id":1}]}.
                dataToParse = new JObject { { "list", dataToParse } };
            }
            else if (dataToParse.Type == JTokenType.Object)
            {
                //find includes
                foreach (string possibleInclude in _possibleIncludes)
                {
                    // Keys are checked in the order of _possibleIncludes, so the includes keep
                    // that order; a missing key gives null.
                    JToken include = dataToParse.Value<JToken>(possibleInclude);
                    if (include != null)
                    {
                        if (include.Type == JTokenType.Array)
                        {
                            include = new JObject { { "list", include } };
                        }

                        includes.Add(new IncludeWrapper(possibleInclude, include));
                    }
                }
            }
            else
            {
                // Scalar payloads such as a plain string or number are logged and dropped.
                SELRANEX.Debug.LogWarningFormat("Unexpected value. Only array and object types are supported (Parsed value: '{0}')", dataToParse);
                return null;
            }

            IQMessageResponse message = null;

            //check if there is a special handler
            Type handlerType = GetTypeByName(String.Format("{0}.IQ{1}Response", this.GetType().Namespace, method));
            // The class name is built from the namespace IQ.JSON; for example, method rewards
            // looks for IQ.JSON.IQrewardsResponse, which matches IQRewardsResponse because the
            // comparison ignores case.
            if(handlerType != null)
            {
                message = CreateMessage(handlerType, method, serializer, dataToParse);
            }
            else
            {
                //if not - use default.
                message = CreateMessage(typeof(IQData), method, serializer, dataToParse);
            }

            //same handling with includes
            if (includes.Count > 0)
            {
                // The include tokens stay inside dataToParse, so the main message was also parsed
                // from the full object, includes included.
                List<IQMessageResponse> messages = new List<IQMessageResponse>();
                foreach (IncludeWrapper t in includes)
                {
                    Type includeType = GetTypeByName(String.Format("{0}.IQ{1}Response", this.GetType().Namespace, t.type));
                    SELRANEX.Debug.LogFormat("Processing {0} include {1}", includeType, t.include);
                    messages.Add(CreateMessage(includeType, t.type, serializer, t.include));
                }
                // message is never null here, because CreateMessage always returns a new object.
                message.includes = messages;
            }

            return message;
        }

        private IQMessageResponse HandleIQError(Type objectType, object existingValue, JsonSerializer serializer, JToken reader)
        {
            string method = "error";

            Type type = GetTypeByName(String.Format("{0}.IQ{1}Response", this.GetType().Namespace, method));
            // The whole reply object, not just its error value, is parsed into the error response
            // type found by name.
            var error = JsonConvert.DeserializeObject(reader.ToString(), type, this.settings);
            return new IQMessageResponse(method, (IQErrorResponse)error);
        }

        private IQMessageResponse CreateMessage(Type aType, string messageType, JsonSerializer serializer, JToken reader)
        {
            IQData data = CreateData(aType, reader);
            return new IQMessageResponse(messageType, data);
        }
        
        private IQData CreateData(Type aType, JToken reader)
        {
            //deserialize data to correct data type
            string rawJSON = reader.ToString();
            // as returns null when the result is not an IQData.
            return JsonConvert.DeserializeObject(rawJSON, aType, settings) as IQData;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JToken json = JToken.FromObject(value);
            if(json.Type != JTokenType.Object)
            {
                // Anything that is not an object is written unchanged.
                json.WriteTo(writer);
            }
            else
            {
                var jo = (JObject)json;
                JToken data = json.Value<JToken>("data");
                // If the 'data' property is present, not an array and holds a 'list', set it to that list instead.
                if (data != null && data.Type != JTokenType.Array && data.Value<JToken>("list") != null)
                    jo["data"] = data.Value<JToken>("list");
                jo.WriteTo(writer);
            }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public IQMessageResponse GetMessage(string aResponse)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Passing this converter sends the root object through ReadJson.
            var result = JsonConvert.DeserializeObject<IQMessageResponse>(aResponse, this);

            sw.Stop();
            return result;
        }
    }
}
