/*
 * Logs each server error response with its code and reason. Because the switch has only a default
 * branch, every code is then logged as unhandled.
 */
using UnityEngine;
using SELRANEX;
using Debug = UnityEngine.Debug;

namespace IQ {
	public class AServErrorController : AbstractAServServerController {
		public AServErrorController(IQFront aIQ) : base(aIQ) {
		}

		public override void DataReceived(Data aData, Message aMessage) {
			AServData data = aData as AServData;
			AServErrorResponse response = (AServErrorResponse)data;
			Debug.Log("Error: " + response.code + " " + response.reason);

			switch (response.code) {
				default:
					{
						Debug.LogError("Unhandled error");
						break;
					}
			}
		}

	}
}
