/*
 * Queue call result with a list of IQMessage, created empty; the nested QueueResponseItem pairs a
 * method name with Data.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQQueueResponse : IQData
    {
        public class QueueResponseItem
        {
            public string method;
            public Data data;
        }

        public List<IQMessage> list;

        public IQQueueResponse()
        {
            list = new List<IQMessage>();
        }
    }
}
