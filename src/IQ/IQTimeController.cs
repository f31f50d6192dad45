using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Asks the back end for its clock and keeps it in the time model.
    /// </summary>
    public class IQTimeController : ServerController
    {
        public IQTimeController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQTimeResponse response = (IQTimeResponse)aData;
            IQ.timeModel.UnixTime = response.unix_time;
        }

        public void Time()
        {
            IQSingleMessage msg = new IQSingleMessage("time", new IQTimeRequest());
            IQ.MakeRequest(msg);
        }
    }
}
