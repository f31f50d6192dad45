using IQ.JSON;
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace IQ
{
    /// <summary>
    /// Controller that handles received messages.
    ///
    /// This controller is supposed to be used in response handlers.
    /// </summary>
    public class IQResponseController
    {
        #region Members

        private IQResponseConverter converter;
        /// <summary>
        /// Keyed by the lowercased full type name, so lookups by method and by type share one entry
        /// per controller.
        /// </summary>
        private IDictionary<string, IServerController> controllers;

        private IQFront _iq;
        public IQFront IQ
        {
            get { return _iq; }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="aIQ">aIQ is a reference to the encapsulating IQFront object.</param>
        public IQResponseController(IQFront aIQ)
        {
            converter = new IQResponseConverter();
            controllers = new Dictionary<string, IServerController>();

            _iq = aIQ;
        }

        public string GetJSON(IQMessage aMessage)
        {
            return JsonConvert.SerializeObject(aMessage, converter);
        }

        public IQMessageResponse GetMessage(string aResponse)
        {
            IQMessageResponse message = converter.GetMessage(aResponse);
            return message;
        }

        /// <summary>
        ///  Retrieve the correct controller to handle the response message.
        /// </summary>
        /// <param name="aMessage">Response message</param>
        /// <returns></returns>
        public IServerController GetController(IQMessage aMessage)
        {
            IQMessage dataObj = aMessage;
            // Maps method "auth" to "iq.iqauthcontroller", using this class's namespace, so
            // controllers must live in the same namespace and follow the
            // IQ<method>Controller naming.
            string controllerFullName = String.Format("{0}.IQ{1}Controller", this.GetType().Namespace, dataObj.method).ToLower();
            return GetController(controllerFullName);
        }

        /// <typeparam name="T"> Type of controller</typeparam>
        /// <returns>Controller of the requested type</returns>
        public T GetController<T>()
            where T : IServerController
        {
            Type type = typeof(T);
            string controllerFullName = type.ToString().ToLower();

            return (T)GetController(controllerFullName);
        }

        /// <summary>
        /// Scans every loaded type and compares names case-insensitively; the first match wins.
        /// This is slow, which is why results are cached.
        /// </summary>
        public Type GetTypeByName(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in assembly.GetTypes())
                {
                    if (type.FullName.ToLower() == name.ToLower())
                        return type;
                }
            }
            return null; // Could not be found
        }

        /// <summary>
        /// Returns null for an unknown name. Misses are not cached, so every repeat rescans all
        /// assemblies and logs again.
        /// </summary>
        public IServerController GetController(string controllerName)
        {
            IServerController controller;
            // 1. Don't create new controller on each message
            // 2. This ain't linking in mono: http://forum.unity3d.com/threads/cs0619-error-with-mono-but-not-with-net.223736/
            if (!controllers.TryGetValue(controllerName, out controller))
            {
                Type type = GetTypeByName(controllerName);
                if (type != null)
                {
                    // The type needs a public constructor taking one IQFront and must derive from
                    // ServerController, or this throws.
                    controller = (ServerController)Activator.CreateInstance(type, new object[] { IQ });
                    controllers[controllerName] = controller;
                }
                else
                {
                    Debug.LogWarning("Unknown method type: " + controllerName);
                }
            }

            return controller;
        }
    }
}
