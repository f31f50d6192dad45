/*
 * Carries the details of a connection error into ConnectionErrorDialog: code, reason, message,
 * full text and a reload-button flag. The constructor sets all five and read-only properties
 * expose them.
 */
using System;
using UnityEngine;
using IQ;

public class ConnectionErrorParameters : PokerDialogParameters
{
	private int originalCode;
	private string originalReason;
	private string originalMessage;
	private string fullMessageText;
	private bool reloadButton;

	public ConnectionErrorParameters(int originalCode, string originalReason, string originalMessage, string fullMessageText, bool reloadButton, Action<CloseReason> aDialogClosedNotify = null)
		: base(aDialogClosedNotify)
	{
		this.originalCode = originalCode;
		this.originalReason = originalReason;
		this.originalMessage = originalMessage;
		this.fullMessageText = fullMessageText;
		this.reloadButton = reloadButton;
	}

	public int OriginalCode
	{
		get { return originalCode; }
	}
	public string OriginalReason
	{
		get { return originalReason; }
	}
	public string OriginalMessage
	{
		get { return originalMessage; }
	}
	public string FullMessageText
	{
		get { return fullMessageText; }
	}
	public bool ReloadButton
	{
		get { return reloadButton; }
	}
}
