namespace IQ
{
    /// <summary>
    /// Base of the response controllers and managers. I/O calls the two-argument DataReceived,
    /// which hands the data on to the one-argument form that most controllers override.
    /// </summary>
    public class ServerController : IServerController
    {
        private IQFront _iq;
        public IQFront IQ
        {
            get { return _iq; }
        }

        public ServerController()
        {
        }

        public ServerController(IQFront aIQ)
        {
            _iq = aIQ;
        }

        public virtual void DataReceived(Data aData)
        {
        }

        public virtual void DataReceived(Data aData, Message aMessage)
        {
            DataReceived(aData);
        }
    }
}
