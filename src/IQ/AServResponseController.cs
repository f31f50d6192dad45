/*
 * Maps each parsed server message to the controller that handles it. The converter parses the raw
 * response text, and the message's type picks a controller class by name. That class is found by
 * scanning the loaded assemblies and is instantiated with the IQFront passed in. Type lookups and
 * controller instances are both cached, so each controller class is created at most once per
 * instance of this class.
 */
using System;
using System.Collections.Generic;
using SELRANEX;
using IQ.JSON;
using UnityEngine;

namespace IQ {
	public class AServResponseController {

        private AServResponseConverter converter;
		private IDictionary<string, IServerController> controllers;
		private IDictionary<string, System.Type> typeCache;
        private IQFront _iq;

        public AServResponseController(IQFront aIQ) {
			typeCache = new Dictionary<string, System.Type>();
            converter = new AServResponseConverter();
			controllers = new Dictionary<string, IServerController>();
            _iq = aIQ;
        }

        public IQFront IQ {
            get { return _iq; }
        }

        public AServMessage GetMessage(string aResponse) {
            var m = converter.GetMessage(aResponse);
            return m;
        }

		/// <summary>
		/// Matches full type names without regard to case. A miss is cached as null too, so later
		/// calls for the same name skip the assembly scan and return null at once.
		/// </summary>
		public System.Type GetTypeByName(string name) {
			string key = name.ToLower();
			if (typeCache.ContainsKey(key)) {
				return typeCache[key];
			}
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (var type in asm.GetTypes()) {
					if (type.FullName.ToLower() == key) {
						typeCache[key] = type;
						return type;
					}
				}
			}
			typeCache[key] = null;
			return null;
		}

		public IServerController GetController(AServMessage aMessage) {
            
            //Action is a special action... automatically wrapped in an AServ Message
            if (aMessage.type == "action")
                return ((IQFrontAServ)IQ).aservActionController;

			// The key is built from the runtime namespace of this class. For example, type "Game"
			// in namespace IQ gives "iq.aservgamecontroller". The type that is found needs a
			// constructor taking an IQFront.
			string key = (GetType().Namespace + ".AServ" + aMessage.type + "Controller").ToLower();

			IServerController controller;
			if (!controllers.TryGetValue (key, out controller)) {
				SELRANEX.Debug.Log ("Instantiating controller for: " + key);
				var type = GetTypeByName (key);
                if (type != null) {
                    controller = (ServerController)Activator.CreateInstance(type, IQ);
					controllers[key] = controller;
				} else {
                    SELRANEX.Debug.LogWarning("Unknown message type: " + aMessage.type);
                    // An unknown type is logged and then thrown, so callers get an exception
                    // rather than a null controller.
                    throw new System.Exception("Unknown message type: " + aMessage.type);
                }


			}
			return controller;
		}

        /// <summary>
        /// Keyed by the type's lowercased full name. If no loaded type matches, nothing is cached,
        /// and unlike the message overload, no error is logged or thrown at lookup.
        /// </summary>
        public T GetController<T>() where T : IServerController
        {
            Type klass = typeof(T);
            string key = klass.ToString().ToLower();
            IServerController controller;

            if (!controllers.TryGetValue(key, out controller))
            {
                UnityEngine.Debug.Log("Instantiating controller for: " + key);
                var type = GetTypeByName(key);
                if (type != null)
                {
                    controller = (ServerController)Activator.CreateInstance(type, IQ);
                    controllers[key] = controller;
                }
            }
            
            return (T)controller;
        }

		public IServerController GetController(string aType) {
			// Wraps the type in a message with empty data so the same lookup rules apply,
			// including the action shortcut.
			AServMessage m = new AServMessage(aType, new AServData());
			return GetController(m);
		}
    }
}
