/*
 * Two request and response payloads that set their command name in cmd when they are constructed.
 */
using IQ;

public class AServDummyStatusChangeResponse : AServData {
	public string newstatus;

	public AServDummyStatusChangeResponse() {
		cmd = "statuschange";
	}
}

public class AServDummyRaiseRequest : AServData {
	public int amount;

	public AServDummyRaiseRequest() {
		cmd = "raise";
	}
}
