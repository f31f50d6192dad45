/*
 * Base for requests whose method name subclass constructors set.
 */
namespace IQ {
    public class IQRequest : IQData {
        protected string method;

        public IQRequest() {
        }
    }
}
