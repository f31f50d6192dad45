/*
 * Data shapes for Facebook responses that share FBData's error fields. IsError lets callers test
 * any reply for failure, and FBErrorResponse redefines it to check its nested error object.
 */
using Newtonsoft.Json;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELRANEX;

namespace IQ
{
    public class FBData
    {
        public int error_code;
        public string error_message;

        /// <summary>
        /// True whenever error_message is present, even if empty; error_code is not consulted.
        /// </summary>
        public virtual bool IsError { get { return error_message != null; } }
    }

    public class FBErrorResponse : FBData
    {
        public ErrorInfo error;

        /// <summary>
        /// Ignores the inherited error_message; only the nested error object counts.
        /// </summary>
        public override bool IsError { get { return error != null; } }

        public class ErrorInfo
        {
            public int code;
            public string message;
            public string type;
        }
    }

    public class FBApprequestsResponse : FBData
    {
        //{"request":"{id1}","recipients":["id2"]}

        public string request;
        public string[] recipients;
    }

    public class FBInvitable_FriendsResponse : FBData
    {
        // {
        //   "data": [
        //     {
        //       "id": "id3"
        //     },
        //     {
        //       "id": "id4"
        //     }
        //   ]
        // }

        public IList<InvitableFriend> data;
    }

    public class FBAction : FBData
    {
        #region Public Methods

        /// <summary>
        /// Always returns the fixed string "-1"; no id is read from response data.
        /// </summary>
        public string id { get { return "-1"; } }

        #endregion
    }
}
