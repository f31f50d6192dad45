/*
 * A component that receives a JSON reply string, reports success or failure to the callback stored
 * by Init, and then removes itself.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace IQ
{
    public class ConfigHelper : MonoBehaviour
    {
        Action<bool> _callback;
     
        public void Init(Action<bool> aCallback)
        {
            _callback = aCallback;
        }

            
        /// <summary>
        /// An "error" key means failure; otherwise the entire reply becomes Config's parameter
        /// dictionary. Init must run first, or _callback is null.
        /// </summary>
        public void ConfigCallback(string aResponse)
        {
            Debug.Log("Canvas replied");
            Dictionary<string, string> response = JsonConvert.DeserializeObject<Dictionary<string, string>>(aResponse);
            if (response.ContainsKey("error"))
            {
                string error = response["error"];
                Debug.Log("Config error: " + error);
                _callback(false );
            }
            else
            {
                IQ.Config.ParseConfig(aResponse);
                _callback(true );
            }
            Destroy(this);
        }

        public void OnDestroy()
        {
            Debug.Log("I'm done. Bye!");
        }
    }

}
