/*
 * Base for controllers that turn client calls into server requests and handle incoming server
 * messages. A subclass registers the command names it answers, which CanHandleCommand checks.
 * HandleCommand receives the message. Every outgoing request goes through IQFront under the
 * "action" key.
 */
using System.Collections.Generic;
using UnityEngine;
using IQ;

public abstract class AbstractPokerController {

	private IQ.IQFront _iq;
	private IPlayerModel _playerModel;
	private List<string> _commands = new List<string> ();

	public AbstractPokerController(IQFront aIQ) {
		_iq = aIQ;
	}

	/// <summary>
	/// PlayerModel stays null when the one-argument constructor is used.
	/// </summary>
	public AbstractPokerController(IQFront aIQ, IPlayerModel aPlayerModel) {
		_iq = aIQ;
		_playerModel = aPlayerModel;
	}

	abstract public void HandleCommand(AServData aData);

	public bool CanHandleCommand(string aCommand) {
		return _commands.Contains(aCommand);
	}

	internal void RegisterCommands(List<string> aCommands) {
		_commands.AddRange (aCommands);
	}


	internal IQFront IQFront {
		get {
			return _iq;
		}
	}

	/**
	Getter for common PlayerModel
	**/
	internal IPlayerModel PlayerModel {
		get {
			return _playerModel;
		}
	}

	internal void MakeRequest(AServData aData) {
		_iq.MakeRequest ("action", aData);
	}

}
