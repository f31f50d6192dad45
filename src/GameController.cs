/*
 * Sends table actions such as joining, sitting, standing, chatting, wearing and consuming items,
 * and buying in, and applies the server's table messages to the game model. Request methods build
 * a request with its command string and pass it to MakeRequest. HandleCommand maps each of the
 * nineteen registered reply names to one IGameModel call or one event. SAY is both sent and
 * registered. The player's own smiley goes out as a request and fires SayRequestEvent locally,
 * while smileys from the server arrive through the SAY case.
 */
using System.Collections.Generic;
using UnityEngine;
using IQ;

public class GameController : AbstractPokerController {

    private const string GOTO_GAME_WITH_USER = "gotogamewithuser";
    private const string LEAVE_GAME = "leavegame";
    private const string SIT_DOWN = "sitdown";
    private const string SAY = "say";
    /// <summary>
    /// Sent by DevCmd together with free text. SROptions uses it for its debug commands.
    /// </summary>
    private const string DEV_CMD = "devcmd-678811";
    private const string DO_FREE_BUYIN = "dofreebuyin";
	private const string WEAR = "wear";
	private const string CONSUME = "consume";

	/// <summary>
	/// No reply name for adding chips is registered in this controller.
	/// </summary>
	private const string ADDCHIPSTOGAME = "addchipstogame";

    private const string GAME_INFO = "gameinfo";
    private const string SIT_DOWN_SUCCESS = "sitdownsuccess";
    private const string SIT_DOWN_FAILED = "sitdownfailed";
    private const string USER_SIT_DOWN = "usersitdown";
    private const string PLAYERS_AND_SPECTATORS = "playersandspectators";
    private const string SPECTATOR_JOIN = "spectatorjoin";
    private const string PLAYER_PART = "playerpart";
    private const string PLAYER_WEAR = "playerwear";
	private const string PLAYER_CONSUME = "playerconsume";
	private const string CONSUME_FAILED = "consumefailed";
    private const string CHIPS = "chips";
    private const string NOT_ENOUGH_CHIPS = "notenoughchips";
    private const string DO_FREE_BUYIN_SUCCESS = "dofreebuyinsuccess";
    private const string WAIT = "wait";
    private const string IQ_ROUNDEND = "iqroundend";
    private const string STAND_UP = "standup";
    private const string YOU_STAND_UP = "youstandup";
    private const string PLAYER_STAND_UP = "playerstandup";
    private const string RESTART_WARNING = "restartwarning";

    /// <summary>
    /// Target of every HandleCommand case except CONSUME_FAILED and RESTART_WARNING, which raise
    /// events instead.
    /// </summary>
    private IGameModel _gameModel;

    /// <summary>
    /// A public delegate field rather than an event, so outside code can also assign or invoke it
    /// directly. Say invokes it after sending.
    /// </summary>
    public System.Action<AServSayRequest> SayRequestEvent;

    public event PokerDelegates.StringHandler ConsumeFailedEvent;
    public event PokerDelegates.VoidHandler ServerRestartWarningEvent;

    public GameController(IQFront aIQ, IPlayerModel aPlayerModel, IGameModel aGameModel)
        : base(aIQ, aPlayerModel)
    {
		_gameModel = aGameModel;
		
		RegisterCommands (
			new List<string>() {
                GAME_INFO,
                SIT_DOWN_SUCCESS,
                SIT_DOWN_FAILED,
                USER_SIT_DOWN,
                PLAYERS_AND_SPECTATORS,
                SPECTATOR_JOIN,
                PLAYER_PART,
                SAY,
                PLAYER_WEAR,
                PLAYER_CONSUME,
                CONSUME_FAILED,
                CHIPS,
                NOT_ENOUGH_CHIPS,
                DO_FREE_BUYIN_SUCCESS,
                WAIT,
                IQ_ROUNDEND,
                YOU_STAND_UP,
                PLAYER_STAND_UP,
                RESTART_WARNING
            }
		);
	}
	

	/// <summary>
	/// aPlayerLocation is sent as its int value and defaults to Location.None when the caller gives
	/// none.
	/// </summary>
	public void GotoGameWithUser(int aUserID, Location aPlayerLocation = Location.None) {
		AServGotoGameWithUserRequest request = new AServGotoGameWithUserRequest();
		request.cmd = GOTO_GAME_WITH_USER;
		request.userid = aUserID;
		request.playerlocation = (int)aPlayerLocation;
		MakeRequest(request);
	}

	public void LeaveGame() {
		// The base AServData type is enough here, because the request carries nothing but cmd.
		AServData request = new AServData();
		request.cmd = LEAVE_GAME;
		MakeRequest(request);
	}

	/// <summary>
	/// Both defaults of -1 are sent unchanged. This method picks no slot or buy-in amount itself.
	/// </summary>
	public void SitDown(int aSlot = -1, long aBuyIn = -1) {
		AServSitDownRequest request = new AServSitDownRequest();
		request.cmd = SIT_DOWN;
		request.buyin = aBuyIn;
        request.index = aSlot;
		MakeRequest(request);
	}

    public void StandUp()
    {
        AServData request = new AServData();
        request.cmd = STAND_UP;
        MakeRequest(request);
    }

	public void Say(int aSmiley) {
		AServSayRequest request = new AServSayRequest();
		request.cmd = SAY;
		request.smiley = aSmiley;
		MakeRequest(request);
        // Fires with the same request object right after sending, without waiting for any reply.
        if (SayRequestEvent != null)
        {
            SayRequestEvent(request);
        }
    }

	public void DevCmd(string aText) {
		AServDevCmdRequest request = new AServDevCmdRequest();
		request.cmd = DEV_CMD;
		request.devcmd = aText;
		MakeRequest(request);
	}

	public void DoFreeBuyin(int aFreeChips = -1) {
		AServDoFreeBuyinRequest request = new AServDoFreeBuyinRequest();
		request.cmd = DO_FREE_BUYIN;

		// freechips is set only when a value other than -1 is given. So DoFreeBuyin() and
		// DoFreeBuyin(-1) send the same request, with the field left at the request type's
		// default.
		if (aFreeChips != -1) {
			request.freechips = aFreeChips;
		}

		MakeRequest(request);
	}

	public void Wear(int aItemID) {
		AServWearRequest request = new AServWearRequest();
		request.cmd = WEAR;
		request.itemid = aItemID;
		MakeRequest(request);
	}

	public void Consume(int aItemID) {
		AServConsumeRequest request = new AServConsumeRequest();
		request.cmd = CONSUME;
		request.itemid = aItemID;
		MakeRequest(request);
	}

	public void AddChipsToGame(long aChipsToAdd) {
		AServAddChipsToGameRequest request = new AServAddChipsToGameRequest();
		request.cmd = ADDCHIPSTOGAME;
		// The amount is a long, so chip counts beyond the int range pass through unchanged.
		request.amount = aChipsToAdd;
		MakeRequest(request);
	}

	/// <summary>
	/// Each case casts aData with as to its response type. IQ_ROUNDEND, YOU_STAND_UP and
	/// RESTART_WARNING read no payload and need no cast.
	/// </summary>
	override public void HandleCommand(AServData aData) {
		switch (aData.cmd) {
       
		case GAME_INFO:
			var gameInfo = aData as AServGameInfoResponse;
			// All ten game parameters are passed in one call, in the order SetGameParameters takes
			// them.
			_gameModel.SetGameParameters(gameInfo.gameid, gameInfo.level, gameInfo.maxplayercount, gameInfo.bigblind, gameInfo.rake, gameInfo.rakemax, gameInfo.turntimelimit, gameInfo.playerlocation, gameInfo.tablecreatorid, gameInfo.tableprivacylevel);
			break;
		
		case SIT_DOWN_SUCCESS:
			var sitDownSuccess = aData as AServSitDownSuccessResponse;
			// The model gets the seat index and chip count. USER_SIT_DOWN below carries a playerid
			// as well.
			_gameModel.SitDownSuccess(sitDownSuccess.index, sitDownSuccess.chips);
			break;
		
		case SIT_DOWN_FAILED:
			var sitDownFailed = aData as AServSitDownFailedResponse;
			_gameModel.SitDownFailed(sitDownFailed.reason, sitDownFailed.code);
			break;

		case USER_SIT_DOWN:
			var userSitDown = aData as AServUserSitDownResponse;
			_gameModel.UserSitDown(userSitDown.playerid, userSitDown.index, userSitDown.chips);
			break;

		case PLAYERS_AND_SPECTATORS:
			var playersAndSpectators = aData as AServPlayersAndSpectatorsResponse;
			_gameModel.PlayersAndSpectators(playersAndSpectators.list);
			break;

        case SPECTATOR_JOIN:
            var spectatorJoin = aData as AServSpectatorJoinResponse;
            _gameModel.SpectatorJoin(spectatorJoin.user);
            break;

		case PLAYER_PART:
			var playerPart = aData as AServPlayerPartResponse;
            // Passes both the leaving player's id and the seat index.
            _gameModel.PlayerPart(playerPart.id, playerPart.index);
			break;

		case PLAYER_WEAR:
			var playerWear = aData as AServPlayerWearResponse;
			_gameModel.PlayerWear(playerWear.userid, playerWear.itemid);
			break;

		case PLAYER_CONSUME:
			var playerConsume = aData as AServPlayerConsumeResponse;
			_gameModel.PlayerConsume(playerConsume.userid, playerConsume.itemid);
			break;

        case CONSUME_FAILED:
            var consumeFailed = aData as AServPlayerConsumeFailedResponse;
            // Of all the cases, only a consume failure is logged here. It is logged as a warning
            // before ConsumeFailedEvent receives the message.
            Debug.LogWarningFormat("Consume failed (message: {0})", consumeFailed.message);
            if (ConsumeFailedEvent != null)
            {
                ConsumeFailedEvent(consumeFailed.message);
            }
            break;

		case SAY:
			var say = aData as AServSayResponse;
			_gameModel.Say(say.userid, say.index, say.smiley);
			break;

		case CHIPS:
			var chips = aData as AServChipsResponse;
			_gameModel.UpdateChips(chips.index, chips.amount);
			break;

		case NOT_ENOUGH_CHIPS:
			var notEnoughChips = aData as AServNotEnoughChipsResponse;
			// Passes the chips needed and a number of seconds to the model, in that order.
			_gameModel.NotEnoughChips(notEnoughChips.chipsneeded, notEnoughChips.seconds);
			break;

		case DO_FREE_BUYIN_SUCCESS:
			var doFreeBuyinSuccess = aData as AServDoFreeBuyinSuccessResponse;
			_gameModel.FreeBuyinSuccess(doFreeBuyinSuccess.added);
			break;

		case WAIT:
			var wait = aData as AServWaitResponse;
			_gameModel.Wait(wait.seconds);
			break;

        case IQ_ROUNDEND:
            _gameModel.IQRoundEnded();
            break;

        case YOU_STAND_UP:
            _gameModel.YouStandUp();
            break;

        case PLAYER_STAND_UP:
            var playerStandUp = aData as AServPlayerStandUpResponse;
            _gameModel.PlayerStandUp(playerStandUp.index);
            break;

        case RESTART_WARNING:
            if (ServerRestartWarningEvent != null) {
                ServerRestartWarningEvent();
            }
            break;

        default:
			// Unregistered names end up here as a UnityException, unlike CommonController, which
			// throws UnhandledCommandException.
			throw new UnityException ("Unknown command: "+aData.cmd);
		}
	}
}
