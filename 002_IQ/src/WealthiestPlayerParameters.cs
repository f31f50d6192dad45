using System;
using IQ;

/// <summary>
/// Holds the player to be honoured by WealthiestPlayerDialog.
/// </summary>
public class WealthiestPlayerParameters : PokerDialogParameters
{
	private Player _player;

	public Player Player => _player;

	public WealthiestPlayerParameters(Player aPlayer, Action<CloseReason> aDialogClosedNotify = null)
		: base(aDialogClosedNotify)
	{
		_player = aPlayer;
	}
}
