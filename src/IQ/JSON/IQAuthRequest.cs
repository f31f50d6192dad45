/*
 * Authentication payload with app, ticket, refresh flag and referrer map; the constructor sets
 * version to 1 and leaves the rest default.
 */
using SELRANEX;
using System.Collections.Generic;
using UnityEngine;

namespace IQ.JSON
{
    public class IQAuthRequest : IQData
    {
        public string app;
        public int version;
        public string ticket;
        public bool refresh;
        public IDictionary<string, string> referrer;

        public IQAuthRequest()
        {
            version = 1;
        }
    }
}
