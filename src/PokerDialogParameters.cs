using System;

/// <summary>
///  Class used to pass parameters to abstract poker dialog's!
/// </summary>
public class PokerDialogParameters
{
	/// <summary>
	/// How the dialog was dismissed, passed to the opener through DialogClosedNotify.
	/// </summary>
	public enum CloseReason
	{
		CLOSE,
		YES,
		NO,
		AUTO_CLOSE
	}

	System.Action<CloseReason> _dialogClosedNotifyAction;

	/// <summary>
	/// The callback is optional; a null callback is stored as is, so DialogClosedNotify can return
	/// null.
	/// </summary>
	public PokerDialogParameters(System.Action<CloseReason> aDialogClosedNotify = null)
	{
		_dialogClosedNotifyAction = aDialogClosedNotify;
	}

	/// <summary>
	/// Params must have some action that the dialog can call when closing. Dialog Child classes should use this to
	/// notify it's opener that it has closed.
	/// </summary>
	public Action<CloseReason> DialogClosedNotify
	{
		get { return _dialogClosedNotifyAction; }
	}
}
