using IQ;
using UnityEngine;

namespace MyGame {
	public class CustomAServActionController : AServActionController {
		/// <summary>
		/// IQ is only set here; the parameterless constructor leaves it null.
		/// </summary>
		public CustomAServActionController(IQFront aIQ) {
			IQ = aIQ;
		}

		public CustomAServActionController() {
		}

		private IQFront IQ { get; set; }

		public override void DataReceived(Data aCommand, Message aMessage) {
			var data = aCommand as AServData;
			AServMessage aservMessage = (AServMessage)aMessage;

			// This is for cross thread safety (some commands may not be called within main thread, which can cause exceptions)
			Loom.QueueOnMainThread(() => {
				Debug.Log("My custom action handler for " + data.cmd);

				// A "readyforgame" command is answered with a raise of 10.
				if (data.cmd == "readyforgame") {
					DoRaise(10);
				} else if (data.cmd == "statuschange") {
					// Other commands are ignored.
					HandleStatusChange(aCommand as AServData);
				}
			});
		}

        public void DoRaise(int aAmount) {

        }

        private void HandleStatusChange(AServData aCommand) {

        }
    }
}
