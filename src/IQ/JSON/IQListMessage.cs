/*
 * Messages whose payload is a list: IQListMessage stores the list and reports LIST as its Type.
 * The HTTP request variant adds an include list of further messages, which its constructor leaves
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IQ.JSON
{
    public class IQListMessage<T> : IQMessage
    {
        public IList<T> data;

        public IQListMessage(string aMethod, IList<T> aData)
            : base(aMethod)
        {
            data = aData;
        }

        public override MessageType Type
        {
            get
            {
                return MessageType.LIST;
            }
        }
    }

    public class IQListMessageHTTPRequest<T> : IQListMessage<T>
    {
        public List<IQMessage> include;

        public IQListMessageHTTPRequest(string aMethod, IList<T> aData)
            : base(aMethod, aData)
        {
        }
    }
}
