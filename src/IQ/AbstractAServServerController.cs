/*
 * Base for the server channel controllers. It keeps the latest positive message number from
 * incoming messages, exposes it as MsgNum, and then hands the data to the base controller.
 */
using SELRANEX;

namespace IQ{
	public abstract class AbstractAServServerController : ServerController {
		protected int _msgnum;
		public AbstractAServServerController(){}
		public AbstractAServServerController(IQFront aIQ) : base(aIQ) {}
		public int MsgNum {
			get {
				return _msgnum;
			}
		}
		
		public override void DataReceived(Data aCommand, Message aMessage) {
			// A null message passes the cast and is skipped; any other message type throws.
			AServMessage msg = (AServMessage)aMessage;
			if (msg != null) {
				if (msg.msgnum > 0) {
					_msgnum = msg.msgnum;
				}
			}
			
			base.DataReceived(aCommand, msg);
		}
	}
}
