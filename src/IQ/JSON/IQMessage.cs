/*
 * Base message holding a method name, with a virtual Type that reports BASE here and that
 * subclasses such as the list message override. IQMessageResponse adds a numeric id and an
 * includes list of nested responses, created empty.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQMessage : IQ.Message
    {
        public enum MessageType
        {
            BASE, SINGLE, LIST
        }

        public string method;
        
        public IQMessage(string aMethod)
        {
            method = aMethod;
        }

        public virtual MessageType Type
        {
            get
            {
                return MessageType.BASE;
            }
        }
    }

    public class IQMessageResponse : IQSingleMessage
    {
        public int id;
        public List<IQMessageResponse> includes = new List<IQMessageResponse>();

        public IQMessageResponse(string aMethod, IQData aData) : base(aMethod, aData)
        {
        }
    }
}
