using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Handles the reply to a score submission; it carries no model data, so it is only logged.
    /// </summary>
    public class IQScoreController : ServerController
    {
        public IQScoreController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQScoreResponse response = (IQScoreResponse)aData;
            SELRANEX.Debug.LogFormat("Score submitted (ok: {0}, feed context: {1})", SELRANEX.Debug.cat.NETWORK, response.ok, response.feed_context);
        }
    }
}
