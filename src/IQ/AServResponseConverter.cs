using System;
using System.Collections.Generic;
using System.Reflection;
using IQ.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IQ
{
    /// <summary>
    /// Turns one AServ line into an AServMessage and writes messages out. The data class is
    /// AServ{cmd}Response, looked up case-insensitively in the global and IQ namespaces; a reply
    /// of type "error" is an AServErrorResponse, and a command without its own class stays
    /// AServData. An IQ message is written as the "iq" command of the "user" channel.
    /// </summary>
    public class AServResponseConverter : JsonConverter
    {
        /// <summary>
        /// Commands whose data class is not named after them.
        /// </summary>
        private static Dictionary<string, string> _specialTypes = new Dictionary<string, string>()
        {
            { "consumefailed", "AServPlayerConsumeFailedResponse" },
            { "reconnectsuccess", "IQ.AServReconnectSuccess" },
            { "reconnectfailed", "IQ.AServReconnectFailed" },
        };

        JsonSerializerSettings settings;
        private IDictionary<string, Type> _typeCache;

        public AServResponseConverter()
        {
            _typeCache = new Dictionary<string, Type>();
            settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            // As in IQResponseConverter, one bad member keeps its default instead of dropping the
            // whole line.
            settings.Error = (sender, e) =>
            {
                SELRANEX.Debug.LogWarning(String.Format("AServResponseConverter: Error converting value of {0}.{1}. Continuing with default value.", e.CurrentObject, e.ErrorContext.Member));
                e.ErrorContext.Handled = true;
            };
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Message).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Case-insensitive full-name match over the loaded types; hits and misses are cached.
        /// </summary>
        public Type GetTypeByName(string name)
        {
            string key = name.ToLower();
            Type found;
            if (_typeCache.TryGetValue(key, out found))
                return found;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type != null && type.FullName.ToLower() == key)
                    {
                        found = type;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            _typeCache[key] = found;
            return found;
        }

        private Type GetDataType(string aType, string aCmd)
        {
            if (aType == "error")
                return typeof(AServErrorResponse);
            if (string.IsNullOrEmpty(aCmd))
                return typeof(AServData);

            string name;
            Type type;
            if (_specialTypes.TryGetValue(aCmd.ToLower(), out name))
            {
                type = GetTypeByName(name);
            }
            else
            {
                name = String.Format("AServ{0}Response", aCmd);
                type = GetTypeByName(name) ?? GetTypeByName(String.Format("{0}.{1}", this.GetType().Namespace, name));
            }

            return type != null && typeof(AServData).IsAssignableFrom(type) ? type : typeof(AServData);
        }

        /// <summary>
        /// Reads {"type":..,"data":{"cmd":..},"msgnum":n}; returns null when type or data is
        /// missing.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);

            string type = jo.Value<string>("type");
            JToken dataToParse = jo["data"];
            if (type == null || dataToParse == null || dataToParse.Type != JTokenType.Object)
            {
                SELRANEX.Debug.LogWarningFormat("Invalid line from server. Could not find valid 'type' and 'data' keys (line: '{0}')", jo.ToString(Formatting.None));
                return null;
            }

            string cmd = dataToParse.Value<string>("cmd");
            AServData data = (AServData)JsonConvert.DeserializeObject(dataToParse.ToString(), GetDataType(type, cmd), settings);

            AServMessage message = new AServMessage(type, data);
            JToken msgnum = jo["msgnum"];
            if (msgnum != null && msgnum.Type == JTokenType.Integer)
                message.msgnum = msgnum.Value<int>();
            return message;
        }

        /// <summary>
        /// An IQ message goes out as {"type":"user","data":{"cmd":"iq","iqcmd":method,"json":data}},
        /// with its include list beside json; a "data" holding "list" is written as that list, as
        /// IQResponseConverter does. Other messages are written as they are.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JObject jo = JObject.FromObject(value);

            IQMessage iqMessage = value as IQMessage;
            if (iqMessage != null)
            {
                JToken data = jo["data"];
                if (data != null && data.Type == JTokenType.Object && data["list"] != null)
                    data = data["list"];

                JObject command = new JObject();
                command["cmd"] = "iq";
                command["iqcmd"] = iqMessage.method;
                command["json"] = data ?? new JObject();
                JToken include = jo["include"];
                if (include != null && include.Type == JTokenType.Array)
                    command["include"] = include;

                jo = new JObject();
                jo["type"] = "user";
                jo["data"] = command;
            }

            jo.WriteTo(writer);
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public AServMessage GetMessage(string aResponse)
        {
            return JsonConvert.DeserializeObject<AServMessage>(aResponse, this);
        }
    }
}
