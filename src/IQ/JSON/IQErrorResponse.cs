/*
 * Error payload holding a method, an error code and a message, plus a Message wrapper around it.
 * The wrapper copies the method name for GetMethodType and returns the whole payload from GetData;
 * GetListData returns null because it carries no list.
 */
namespace IQ.JSON
{
    public class IQErrorResponse : IQData
    {
        public string method;
        public int error;
        public string message;
    }

    public class IQErrorMessage : IQ.Message
    {
        public string method;

        private IQErrorResponse data;

        public IQErrorMessage(IQErrorResponse err)
        {
            method = err.method;
            data = err;
        }

        public string GetMethodType()
        {
            return method;
        }

        public Data GetData()
        {
            return data;
        }

        public System.Collections.IList GetListData()
        {
            return null;
        }
    }
}
