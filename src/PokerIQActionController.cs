/*
 * Routes each incoming server message to the first registered poker controller that accepts its
 * command and runs the handler on Unity's main thread.
 */
using System.Collections.Generic;
using IQ;

public class PokerIQActionController : IQ.AServActionController
{
	private List<AbstractPokerController> _controllers;

	public PokerIQActionController(List<AbstractPokerController> aControllers)
	{
		this._controllers = aControllers;
	}

	public override void DataReceived(Data aData, Message aMessage)
	{
		AServData data = aData as AServData;
		AServMessage message = aMessage as AServMessage;
		base.DataReceived(data, message);

		AbstractPokerController controller = null;
		// First match wins, so when two controllers register the same command, the earlier one in
		// the list handles it.
		foreach (AbstractPokerController c in _controllers)
		{
			if (c.CanHandleCommand(data.cmd))
			{
				controller = c;
				break;
			}
		}

		if (controller != null)
		{
			// The handler is queued rather than called, so it runs later on the main thread, not
			// on the receiving thread.
			Loom.QueueOnMainThread(() => {
				controller.HandleCommand(data);
			});
		}
		else
		{
			// Thrown on the receiving thread when no controller accepts the command.
			throw new UnhandledCommandException(data.cmd);
		}
	}
}
