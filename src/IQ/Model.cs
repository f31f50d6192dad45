using Newtonsoft.Json;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Base class for models in IQ.
    /// </summary>
    public class Model
    {
        private IQFront _iq;
        /// <summary>
        /// Back-reference to the owning IQFront, fixed at construction.
        /// </summary>
        public IQFront IQ
        {
            get { return _iq; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="aIQ">aIQ is a reference to the encapsulating IQFront object.</param>
        public Model(IQFront aIQ)
        {
            _iq = aIQ;
        }

        /// <summary>
        /// Resets the model. Inheriting models override this to clear their data.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
