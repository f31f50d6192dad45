/*
 * Payment result fields, one public field per JSON property, read as FBData.
 */
using UnityEngine;

namespace IQ
{
	public class FBPayResponse : FBData
	{
		public string payment_id;
		public float amount;
		public string currency;
		public int quantity;
		public int request_id;
		public string status;
		public string signed_request;
	}
}
