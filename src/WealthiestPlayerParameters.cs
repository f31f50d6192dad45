/*
 * Carries the player to show in WealthiestPlayerDialog, fixed at construction, with the optional
 * close callback handed to the base.
 */
using System;
using IQ;

public class WealthiestPlayerParameters : PokerDialogParameters
{
	private IQ.Player _player;

	public IQ.Player Player => _player;

	public WealthiestPlayerParameters(IQ.Player aPlayer, Action<CloseReason> aDialogClosedNotify = null)
		: base(aDialogClosedNotify)
	{
		_player = aPlayer;
	}
}
