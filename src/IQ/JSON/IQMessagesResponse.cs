using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQMessagesResponse : IQData
    {
        public bool ok;
        public List<Message> messages;

        public struct Message
        {
            public int message_id;
            public string target;
            public int[] to;
            public int priority;
            public string type;
            public int cooldown;
            public string headline;
            public string message;
            public ulong foreign_id;
            public int ts;
            public object variables;

            public object player;

#if UNITY_EDITOR || DEBUG
            public override string ToString()
            {
                return string.Format("[Message] (ID: {0}): Foreign ID: {1}, Headline: '{2}', Message: '{3}'\n(Target: {4}, To: {5}, Priority: {6}, Type: {7}, Cooldown: {8}s)",
                    message_id, foreign_id, headline, message, target, to, priority, type, cooldown);
            }
#endif
        }
    }
}
