/*
 * Batch payload for the "queue" call that ProcessQueue sends: a list of single messages, each with
 * a ts value that AddToQueue fills with Unix seconds. The list starts empty.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQQueueRequest : IQData
    {
        public class QueueRequestItem : IQSingleMessage
        {
            public long ts;

            public QueueRequestItem(string aMethod, IQData aData) : base(aMethod, aData)
            {
            }
        }
        public List<QueueRequestItem> list;

        public IQQueueRequest()
        {
            list = new List<QueueRequestItem>();
        }
    }
}
