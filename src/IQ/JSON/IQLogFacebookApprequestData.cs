using System;
using System.Linq;

namespace IQ.JSON
{
    public class AbstractLogData : IQData
    {
        public AbstractLogData() : base()
        {
            
        }
    }
    
    public class IQLogFacebookFeedData : AbstractLogData
    {
        public ulong post;
        public string story;
        
        public IQLogFacebookFeedData(ulong aPostID, string aStory)
        {
            post = aPostID;
            story = aStory;
        }
    }
    
    /// <summary>
    /// Note that this is different from IQApprequestRequest in a way that
    /// this one is sent via log method and the other one is sent to IQ server.
    /// </summary>
    public class IQLogFacebookApprequestData : AbstractLogData
    {
        public ulong request;
        public ulong[] to;
        public string message;
        public int? gift;
        
        public IQLogFacebookApprequestData(ulong aRequestID, ulong[] aTo, string aMessage = null, int? aGift = null)
        {
            request = aRequestID;
            to = aTo;
            message = aMessage;
            gift = aGift;
        }
 
#if UNITY_EDITOR || DEBUG
        public override string ToString()
        {
            return string.Format("[IQLogFacebookApprequestData] RequestID: {0}, To: {1}, Message: {2}",
                request,
                string.Join(", ", to.Select((t) => t.ToString()).ToArray()),
                string.IsNullOrEmpty(message) ? string.Empty : message);
        }
#endif
    }
    
    public class IQLogFacebookCancelData : AbstractLogData
    {
        public string method;
        public string id;
        
        public IQLogFacebookCancelData(string aMethod, string aID)
        {
            method = aMethod;
            id = aID;
        }
    }
    
    public class IQLogAppStoreCancelData : AbstractLogData
    {
        public string bundle;
        
        public IQLogAppStoreCancelData(string aBundle)
        {
            bundle = aBundle;
        }
    }
    
    public class IQLogClientDebugData : AbstractLogData
    {
        public string data;
        
        public IQLogClientDebugData(string aData)
        {
            data = aData;
        }
    }
    
    public class IQLogClientInfoData : AbstractLogData
    {
        public string message;
        public string data; 

        public IQLogClientInfoData(string aMessage, string aData = "")
        {
            message = aMessage;
            data = aData;
        }
    }
    
    public class IQLogClientStatData : AbstractLogData
    {
        public string key;
        public int value;
        
        public IQLogClientStatData(string aKey, int aValue)
        {
            // Key cannot have spaces as it must match [0-9a-zA-Z._\/\-]+.
            key = aKey;
            value = aValue;
        }
    }
    
    public class IQLogRequest : AbstractLogDataRequest
    {
        public enum Type
        {
            Facebook_Feed,           // Log feed dialog data.
            Facebook_Apprequest,     // Log app request dialog data.
            Facebook_Cancel,         // Log cancel post from native Facebook dialog.
            AppStore_Cancel,         // Log cancel post from native AppStore dialog.
            Client_Debug,            // Generic log message. 
            Client_Info,             // Client info. log.
            Client_Stat,             // Custom metric, e.g. monetization, emails/hour.
            Sys_Info,                // Rate of pop-up displays.
        }
        
        public string message;
        public string type;
        public IQData data;

        public IQLogRequest(string aMessage="", IQLogRequest.Type aLogType = Type.Sys_Info, AbstractLogData aLogData=null) : base()
        {
            message = aMessage;
            type = Enum.GetName(typeof(Type), aLogType).Replace('_', '.').ToLower();
            data = aLogData;
        }
    }

    public class IQLogResponse : IQData
    {
        public bool ok;
    }
}
