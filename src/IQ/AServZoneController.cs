/*
 * Logs each zone-channel data item it gets, then warns that no handler exists for its cmd, through
 * the one-argument DataReceived overload.
 */
using UnityEngine;
using SELRANEX;
using Debug = UnityEngine.Debug;

namespace IQ {
	public class AServZoneController : AbstractAServServerController {
		public AServZoneController(IQFront aIQ) : base(aIQ) {
		}

		public override void DataReceived(Data aData) {
			Debug.Log ("Handling data at ZoneController");

			AServData data =  aData as AServData;

			Debug.LogWarningFormat("Could not find handler for '{0}'", data.cmd);
		}
	}
}
