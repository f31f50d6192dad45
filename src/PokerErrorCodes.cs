/// <summary>
/// Groups socket error codes, with negative internal codes and the WebSocket going-away close code
/// 1001.
/// </summary>
public static class PokerErrorCodes
{
	public enum InternalCode
	{
		SocketClosed = -1000,
		SocketError = -1001,
	}

	public enum WebSocketCode
	{
		SocketClosedGoingAway = 1001,
	}
}
