/*
 * Request that sends one bundle as a gift of a given type to a set of user ids, with the method
 * name sendgift.
 */
namespace IQ.JSON
{

    public class IQSendGiftRequest : IQRequest
    {
        public string bundle_id;
        public string type;
        public int[] user_ids;

        public IQSendGiftRequest() { method = "sendgift"; }

        /// <summary>
        /// Chaining to this() sets the method name before the fields are filled.
        /// </summary>
        public IQSendGiftRequest(int[] aTo, string aBundleID, string aType) : this()
        {
            user_ids = aTo;
            bundle_id = aBundleID;
            type = aType;
        }
    }
}
