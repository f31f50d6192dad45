/*
 * Bridges the lobby screen and the server connection. Outgoing calls build a typed request with a
 * command string and pass it to MakeRequest; incoming commands registered in the constructor come
 * back through HandleCommand, which casts each payload to its response type and writes it into the
 * lobby model, the player model or the state engine. The four GOTO and location commands are sent
 * only, so they are not registered and would be rejected if the server echoed them.
 */
using System.Collections.Generic;
using IQ;
using SELRANEX;
using UnityEngine;

public class LobbyController : AbstractPokerController
{
	private const string GOTO_GAME = "gotogame";
	private const string GOTO_CHOSEN_GAME = "gotochosengame";
	private const string GOTO_NEW_GAME = "gotonewgame";
	private const string SET_PLAYER_LOCATION = "setplayerlocation";

	/// <summary>
	/// From here down, the constants are the incoming commands this controller registers and
	/// handles.
	/// </summary>
	private const string STATUS_CHANGE = "statuschange";

	private const string OWN_CHIPS = "ownchips";
	private const string OWN_GOLD = "owngold";
	private const string SHOW_GAME_INSTRUCTIONS = "showgameinstructions";
	private const string TIMED_OUT_FROM_GAME = "timedoutfromgame";
	private const string IQ_ROUND_CHANGED = "iqroundchanged";

	private const string READY_FOR_GAME = "readyforgame";

	private const string TABLE_LIST = "tablelist";
	private const string TABLE_ADD = "tableadd";
	private const string TABLE_CHANGE = "tablechange";
	private const string TABLE_REMOVE = "tableremove";

	private const string CHOSEN_GAME_UNAVAILABLE = "chosengameunavailable";

	/// <summary>
	/// Receives every table list update and lobby event; set once in the constructor.
	/// </summary>
	private ILobbyModel _lobbyModel;

	public LobbyController(IQFront aIQ, IPlayerModel aPlayerModel, ILobbyModel aLobbyModel, FortuneModel aFortuneModel)
		: base(aIQ, aPlayerModel)
	{
		this._lobbyModel = aLobbyModel;

		// Only these commands reach HandleCommand. OWN_CHIPS and OWN_GOLD are also registered by
		// UserInfoController, and the dispatcher takes the first controller in its list that
		// accepts a command, so list order decides which of the two handles them.
		RegisterCommands(new List<string> 
		{ 
			STATUS_CHANGE, 
			OWN_CHIPS, OWN_GOLD, 
			SHOW_GAME_INSTRUCTIONS,
			TIMED_OUT_FROM_GAME,
			IQ_ROUND_CHANGED,
			READY_FOR_GAME,
			TABLE_LIST, TABLE_ADD, TABLE_CHANGE, TABLE_REMOVE,
			CHOSEN_GAME_UNAVAILABLE
		});
	}

	public void SetPlayerLocation(Location playerLocation)
	{
		AServSetPlayerLocationRequest data = new AServSetPlayerLocationRequest();
		data.cmd = SET_PLAYER_LOCATION;
		data.newplayerlocation = playerLocation;

		MakeRequest(data);
	}

	public void GotoGame(Location aLocation)
	{
		AServGoToGameRequest data = new AServGoToGameRequest();
		data.cmd = GOTO_GAME;
		// The location enum is sent as its integer value in the level field.
		data.level = (int)aLocation;

		MakeRequest(data);
	}

	public void GotoChosenGame(int aTableID, TablePrivacyLevel aTablePrivacyLevel)
	{
		AServGoToChosenGameRequest data = new AServGoToChosenGameRequest();
		data.cmd = GOTO_CHOSEN_GAME;
		data.tableid = aTableID;
		data.tableprivacylevel = (int)aTablePrivacyLevel;

		MakeRequest(data);
	}

	public void GotoNewGame(int aLevel, int aMaxPlayerCount = -1)
	{
		AServGoToNewGameRequest data = new AServGoToNewGameRequest();
		data.cmd = GOTO_NEW_GAME;
		data.level = aLevel;
		// The default of -1 is sent unchanged, so the server receives -1 whenever the caller gives
		// no player count.
		data.maxplayercount = aMaxPlayerCount;

		MakeRequest(data);
	}

	/// <summary>
	/// Each case casts with as; if the payload is not the expected response type, the cast gives
	/// null and reading its fields throws a NullReferenceException.
	/// </summary>
	public override void HandleCommand(AServData aData)
	{
		switch (aData.cmd)
		{
			case STATUS_CHANGE:
				AServStatusChangeResponse status = aData as AServStatusChangeResponse;
				// Hands the server's new status straight to the state engine, which drives the
				// screen change.
				StateEngine.ChangeState(status.newstatus);
				break;

			case OWN_CHIPS:
				AServOwnChipsResponse chips = aData as AServOwnChipsResponse;
				// Unlike the handler in UserInfoController, this one also copies the chips held in
				// storage.
				PlayerModel.OwnChipsTotal = chips.total;
				PlayerModel.OwnChipsInGame = chips.ingame;
				PlayerModel.OwnChipsInStorage = chips.instorage;
				break;

			case OWN_GOLD:
				AServOwnGoldResponse gold = aData as AServOwnGoldResponse;
				PlayerModel.OwnGold = gold.current;
				break;

			case SHOW_GAME_INSTRUCTIONS:
				_lobbyModel.ShowGameInstructions();
				break;

			case TIMED_OUT_FROM_GAME:
				_lobbyModel.TimedOutFromGame();
				break;

			case IQ_ROUND_CHANGED:
				AServIQRoundChangedResponse roundChanged = aData as AServIQRoundChangedResponse;
				_lobbyModel.IQRoundChanged(roundChanged.whileaway);
				break;

			case READY_FOR_GAME:
				// Set to true only here; nothing in this controller resets it.
				_lobbyModel.ReadyForGame = true;
				break;

			case TABLE_LIST:
				AServTableListResponse listT = aData as AServTableListResponse;
				// Replaces the whole table list; the add, change and remove cases that follow
				// patch it one table at a time.
				_lobbyModel.Tables = listT.list;
				break;

			case TABLE_ADD:
				AServTableAddResponse addT = aData as AServTableAddResponse;
				_lobbyModel.TableAdd(addT.newtable);
				break;

			case TABLE_CHANGE:
				AServTableChangeResponse changeT = aData as AServTableChangeResponse;
				_lobbyModel.TableChange(changeT.table);
				break;

			case TABLE_REMOVE:
				AServTableRemoveResponse removeT = aData as AServTableRemoveResponse;
				_lobbyModel.TableRemove(removeT.oldtableid);
				break;

			case CHOSEN_GAME_UNAVAILABLE:
				AservChosenGameUnavailableResponse unavailable = aData as AservChosenGameUnavailableResponse;
				_lobbyModel.ChosenGameUnavailable(unavailable.reason);
				break;

			default:
				// Reached only if a command is registered above but has no case here.
				throw new UnityException("Unknown command: " + aData.cmd);
		}
	}
}
