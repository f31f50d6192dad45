/*
 * Key-value storage payloads: the load request carries a key, and the save request extends it,
 * reusing that constructor and adding value.
 */
namespace IQ.JSON
{
    public class IQDataLoadRequest : IQData
    {
        public string key;

        public IQDataLoadRequest(string aKey)
        {
            key = aKey;
        }
    }

    public class IQDataSaveRequest : IQDataLoadRequest
    {
        public string value;

        public IQDataSaveRequest(string aKey, string aValue)
            : base(aKey)
        {
            value = aValue;
        }
    }
}
