namespace IQ.JSON
{
    /// <summary>
    /// The localcurrency field is private, so whether it is serialized depends on the serializer.
    /// </summary>
    public class IQBundlesRequest : IQRequest
    {
        bool localcurrency;

        public IQBundlesRequest()
        {
            method = "bundles";
        }

        /// <summary>
        /// This overload sets method through the default constructor.
        /// </summary>
        public IQBundlesRequest(bool aLocalCurrency) : this()
        {
            localcurrency = aLocalCurrency;
        }
    }
}
