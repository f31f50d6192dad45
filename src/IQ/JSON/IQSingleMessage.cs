/*
 * Message type that reports SINGLE and carries one data payload, given together with its method
 * name.
 */
namespace IQ.JSON
{
    public class IQSingleMessage : IQMessage
    {
        public override IQMessage.MessageType Type
        {
            get { return IQMessage.MessageType.SINGLE; }
        }

        public Data data;

        public IQSingleMessage(string aMethod, IQData aData) : base(aMethod)
        {
            data = aData;
        }
    }
}
