using SELRANEX;
using System;
using System.Collections.Generic;

/// <summary>
/// Table model keyed by seat: seated players live in _players by seat index, spectators in
/// _spectators with index below zero; a player is in at most one of them.
/// </summary>
public class GameModel : IGameModel
{
    public GameModel ()
    {
        Debug.Log("Created GameModel", Debug.cat.Game);
        _players = new Dictionary<int, Player>(_maxPlayerCount);
        _spectators = new List<Player>();
    }

    public event PokerDelegates.VoidHandler GameInitReadyEvent;
    public event PokerDelegates.VoidHandler GameResetEvent;

    public event PokerDelegates.SpectatorJoinHandler SpectatorJoinedEvent;
    public event PokerDelegates.PlayerJoinHandler PlayerLeftEvent;
    public event PokerDelegates.PlayerWearHandler PlayerWearEvent;
    public event PokerDelegates.PlayerConsumeHandler PlayerConsumeEvent;
    public event PokerDelegates.SayHandler ChatEvent;
    public event PokerDelegates.PlayerChipHandler PlayerChipsUpdatedEvent;
    public event PokerDelegates.NotEnoughChipsHandler NotEnoughChipsEvent;
    public event PokerDelegates.LongHandler FreeBuyinSuccessEvent;
    public event PokerDelegates.IntHandler WaitEvent;

    public event PokerDelegates.VoidHandler IQRoundEndedEvent;

    public event PokerDelegates.IntHandler OwnSlotChangedEvent;
    public event PokerDelegates.VoidHandler SitDownFailedEvent;
    public event Action<int,long> SitDownSuccessEvent;
    public event PokerDelegates.PlayerHandler UserSitDownEvent;
    public event PokerDelegates.PlayerStandUpHandler YouStandUpEvent;
    public event PokerDelegates.PlayerStandUpHandler PlayerStandUpEvent;

    public event PokerDelegates.PlayersAtTableChangedHandler PlayersAtTableChangedEvent;


    #region Interface

    // Game parameters
    public int GameID { get { return _gameID; } }
	public int Level { get { return _level; } }
	public int MaxPlayerCount { get { return _maxPlayerCount; } }
	public long BigBlind { get { return _bigBlind; } }
	public float Rake { get { return _rake; } }
	public long RakeMax { get { return _rakeMax; } }
	public int TurnTimeLimit { get { return _turnTimeLimit; } }
	public int PlayerLocation { get { return _playerLocation; } }
    public int TableCreatorID { get { return _tableCreatorID; } }
    public TablePrivacyLevel TablePrivacyLevel { get { return _tablePrivacylevel; } }

    // Own index of the player
    public int OwnSlot { get { return _ownSlot; } 
        set {
            if (value != _ownSlot) {
                _ownSlot = value;
                if (OwnSlotChangedEvent != null) {
                    OwnSlotChangedEvent(_ownSlot);
                }
            }
        }
    }

    /// <summary>
    /// Looked up by user ID on every access; null when the own user is neither seated nor
    /// spectating here.
    /// </summary>
    public Player OwnPlayer {
        get {
            // find using ID from userProfile
            int ownUserID = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id;
            Player ownPlayer = GetPlayer(ownUserID);
            return ownPlayer;
        }
    }

    /// <summary>
    /// Also true before any sit down, since OwnSlot starts and resets to -1.
    /// </summary>
    public bool IsSpectating { get { return OwnSlot < 0; } }

    public bool IsActivePlayerInThisRound {
        get {
            if (OwnSlot < 0) {
                return false;
            }
            else if (!PokerIQLogic.Instance.RoundModel.isActivePlayer(OwnSlot)) {
                return false;
            }

            return true;
        }
    }

    // Players and spectators, sorted by index
    public IDictionary<int, Player> Players { get { return _players; } }
    public List<Player> Spectators { get { return _spectators; } }


	// Must be called before anything else
	public void SetGameParameters (int aGameID,
                                   int aLevel,
                                   int aMaxPlayerCount,
                                   long aBigBlind,
                                   float aRake,
                                   long aRakeMax,
                                   int aTurnTimeLimit,
                                   int aPlayerLocation,
                                   int aTableCreatorID,
                                   TablePrivacyLevel aTablePrivacyLevel)
	{
        // keep listening
        StateEngine.StateChanged -= HandleGameStateChanged;
        // Removing before adding keeps exactly one subscription however often parameters are set,
        // so a state change resets the model once.
        StateEngine.StateChanged += HandleGameStateChanged;


		_gameID = aGameID;
        _level = aLevel;
		_maxPlayerCount = aMaxPlayerCount;
		_bigBlind = aBigBlind;
		_rake = aRake;
		_rakeMax = aRakeMax;
		_turnTimeLimit = aTurnTimeLimit;
		// Assigned to the field, not OwnSlot, so no OwnSlotChangedEvent is raised while a new
		// table is being set up.
		_ownSlot = -1;
		_playerLocation = aPlayerLocation;
        _tableCreatorID = aTableCreatorID;
        _tablePrivacylevel = aTablePrivacyLevel;

		// The dictionary is rebuilt with the new seat count as capacity; players from an earlier
		// table are dropped rather than carried over.
		_players = new Dictionary<int, Player>(_maxPlayerCount);
		_spectators = new List<Player>();

        // Game will probably call back with all the players right away
	}

    void ResetGameParameters()
    {
        // Game parameters
        _gameID = 0;
        _level = -1;
        _maxPlayerCount = 0;
        _bigBlind = 0;
        _rake = 0;
        _rakeMax = 0;
        _turnTimeLimit = 0;
        // Goes through the OwnSlot setter so listeners hear about the seat being lost, but only if
        // it was not already -1.
        OwnSlot = -1;
        _playerLocation = -1;
        _tableCreatorID = -1;
        _tablePrivacylevel = TablePrivacyLevel.Public;

        // Current players and spectators
        _players.Clear();
        _spectators.Clear();

        if (GameResetEvent != null) {
            GameResetEvent();
        }
    }

    private void HandleGameStateChanged(string aOldState, string aNewState)
    {
        // Any state change, whatever the old and new states, wipes the table and raises
        // GameResetEvent.
        ResetGameParameters();
    }



    // Received at join
    public void PlayersAndSpectators(List<Player> aPlayersAndSpectators)
	{
        // refresh
        _players.Clear();
        _spectators.Clear();

        // For some reason PlayerJoin events come before GameJoin event so we have to take the oppertunity
		// to sync the players and spectators lists at this point.

		foreach (Player changedPlayer in aPlayersAndSpectators) {
			// Spectator
			if (changedPlayer.index < 0) {
				_spectators.Add(changedPlayer);
			}
			// Player
			else {
				// Dictionary.Add throws if two entries share a seat index, so the incoming list
				// must hold one player per seat.
				_players.Add(changedPlayer.index, changedPlayer);
			}
		}

        if (GameInitReadyEvent != null) {
            GameInitReadyEvent();
        }
	}


    // Get a Player, or null if not found
	public Player PlayerAtSlot(int aSlot)
	{
        Player player;
        if (!_players.TryGetValue(aSlot, out player)) {
            return null;
        }
		return player;
	}

    public Player GetPlayer(int aPlayerID)
    {
        // Seated players are searched first, so an ID present in both collections resolves to the
        // seated entry.
        foreach (KeyValuePair<int, Player> player in _players) {
            if (player.Value.id == aPlayerID) {
                return player.Value;
            }
        }

        return _spectators.Find(player => player.id == aPlayerID);
    }

    // Invoked when GameFE broadcasts a join event of a spectator
    public void SpectatorJoin(Player aPlayer)
    {
        if (aPlayer == null) {
            Debug.LogError("Spectator join failed. Spectator object is invalid.", Debug.cat.Game);
            return;
        }
        // Duplicates are rejected by ID only; the same ID seated at the table is not checked here.
        Player existingPlayer = _spectators.Find((Player _) => _.id == aPlayer.id);
        if (existingPlayer != null) {
            Debug.LogErrorFormat("Spectator is already present: id: {0}, index: {1}, name: {2}", Debug.cat.Game, aPlayer.id, aPlayer.index, aPlayer.name);
            return;
        }

        // Add spectator
        _spectators.Add(aPlayer);

        // Event
        if (SpectatorJoinedEvent != null) {
            SpectatorJoinedEvent(aPlayer);
        }

        // Update player count
        PlayersAtTableChanged();
    }

    // Invoked when GameFE broadcasts a part event of a player or a spectator
    public void PlayerPart(int aPlayerID, int aIndex)
    {
        Player playerParting = GetPlayer(aPlayerID);
        if (playerParting == null) {
            Debug.LogWarningFormat("Unknown player tried to part (PlayerID: {0}, Index: {1})", Debug.cat.Game, aPlayerID, aIndex);
            return;
        }
        // Only the upper bound is checked; any negative index is treated as a spectator leaving.
        if (aIndex >= _maxPlayerCount) {
            Debug.LogWarningFormat("Player tried to part from unknown slot (PlayerID: {0}, Index: {1})", Debug.cat.Game, aPlayerID, aIndex);
            return;
        }

        // Remove player
        if (aIndex >= 0) {
            // Removes by seat, not by identity, so a mismatched ID and index removes whoever holds
            // that seat.
            _players.Remove(aIndex);
        }
        // Remove spectator
        else {
            _spectators.Remove(playerParting);
        }

        // Event
        if (PlayerLeftEvent != null) {
            PlayerLeftEvent(aIndex, playerParting);
        }

        // Update player count
        PlayersAtTableChanged();
    }

    // Invoked when Game broadcasts a wear event
    public void PlayerWear(int aUserID, int aItemID)
    {
        Player player = GetPlayer(aUserID);
        if (player == null) {
            Debug.LogWarningFormat("Unknown player tried to wear item (PlayerID: {0}, ItemID: {1})", Debug.cat.Game, aUserID, aItemID);
            return;
        }

        // Event
        player.wearing = aItemID;
        if (PlayerWearEvent != null) {
            PlayerWearEvent(aItemID, player);
        }
    }

    // Invoked when Game broadcasts a consume event
    public void PlayerConsume(int aUserID, int aItemID)
    {
        Player consumer = GetPlayer(aUserID);
        if (consumer == null) {
            Debug.LogWarningFormat("Unknown player tried to consume item (PlayerID: {0}, ItemID: {1})", Debug.cat.Game, aUserID, aItemID);
            return;
        }

        // To whom do we show the consuming?
        List<Player> affectedPlayers = new List<Player>();
        // Every seated player, not just the consumer, gets the consumed item set and is reported
        // as affected; spectators are left out.
        foreach (KeyValuePair<int, Player> atTable in _players) {
            // Apply effects to players
            atTable.Value.consuming = aItemID;

            // Add all players to the list of "affected" players
            affectedPlayers.Add(atTable.Value);
        }

        // Event
        if (PlayerConsumeEvent != null) {
            PlayerConsumeEvent(aItemID, affectedPlayers, consumer);
        }
    }


    // Invoked when Game broadcasts a say event
    public void Say (int aUserID, int aIndex, int aSmiley)
    {
        if (ChatEvent != null) {
            ChatEvent(aUserID, aIndex, aSmiley);
        }
    }


    // Called when a player's chip count gets updated
    public void UpdateChips(int aIndex, long aNewAmount)
    {
        Player changedPlayer;
        if (_players.TryGetValue(aIndex, out changedPlayer)) {
            // The event below still fires for an unknown seat, so listeners can see updates the
            // model did not store.
            changedPlayer.chips = aNewAmount;
        }
        else {
            Debug.LogErrorFormat("Failed to update chips for unknown player (Index: {0}, Amount: {1})", Debug.cat.Game, aIndex, aNewAmount);
        }

		// Broadcast the event
        if (PlayerChipsUpdatedEvent != null) {
            PlayerChipsUpdatedEvent(aIndex, aNewAmount);
        }
    }


    public void NotEnoughChips (long aChipsNeeded, int aSeconds)
    {
        // Event
        if (NotEnoughChipsEvent != null) {
            NotEnoughChipsEvent(aChipsNeeded, aSeconds);
        }
    }

    public void FreeBuyinSuccess(long aAmount)
    {
        // Event
        if (FreeBuyinSuccessEvent != null) {
            FreeBuyinSuccessEvent(aAmount);
        }
    }

    public void Wait (int aSeconds)
    {
        // Event
        if (WaitEvent != null) {
            WaitEvent(aSeconds);
        }
    }


    // BETA - notifies all the players that they can try sit down if they aren't playing this round
    public void IQRoundEnded()
    {
        if ( IQRoundEndedEvent != null ) {
            IQRoundEndedEvent();
        }
    }


    // Received as response to a successful sit down command we have issued
    public void SitDownSuccess (int aIndex, long aChips)
    {
        // Successful
        OwnSlot = aIndex;

        // Move player
        Player self = OwnPlayer;
        // OwnPlayer is null if the own user is not in either collection, which makes this line
        // throw.
        self.index = aIndex;
        _spectators.Remove(self);
        // Add throws if the seat is already occupied in the model, unlike UserSitDown which
        // overwrites.
        _players.Add(aIndex, self);

        if (SitDownSuccessEvent != null) {
            SitDownSuccessEvent(aIndex, aChips);
        }

        // There is one extra player at the table
        PlayersAtTableChanged();
    }


    // Received as response to a failed sit down command we have issued
    public void SitDownFailed (string aReason, int aCode)
    {
        // Not successful
        Debug.LogFormat("Sit down failed: {0} ({1})", Debug.cat.Game, aReason, aCode);
        OwnSlot = -1;

        if (SitDownFailedEvent != null) {
            SitDownFailedEvent();
        }
    }


    /// <summary>
    /// Invoked when GameFE broadcasts a sit down event
    /// </summary>
    public void UserSitDown (int aPlayerID, int aIndex, long aChips)
    {
        // Get player
        Player player = GetPlayer(aPlayerID);
        if (player == null) {
            Debug.LogWarningFormat("Unknown user tried to sit down (PlayerID: {0})", Debug.cat.Game, aPlayerID);
            return;
        }
        // Validate index
        if (aIndex >= _maxPlayerCount || aIndex < 0) {
            Debug.LogWarningFormat("User tried to sit down on invalid seat (Index: {0})", Debug.cat.Game, aIndex);
            return;
        }

        // Move player to this index and add to in-game list
        player.index = aIndex;
        // Indexer assignment replaces any player already recorded at this seat without moving them
        // to spectators.
        _players[aIndex] = player;
        _spectators.Remove(player);

        // Event
        if (UserSitDownEvent != null) {
            UserSitDownEvent(player, aChips);
        }

        // There is one extra player at the table
        PlayersAtTableChanged();
    }


    // Received as ack for our own stand up command, after we've been moved to the spectator list
    public void YouStandUp ()
    {
        Player self = OwnPlayer;

        // Move player
        int oldIndex = OwnSlot;
        self.index = -1;
        // Must run before OwnSlot is set to -1, since the seat key is read from OwnSlot.
        _players.Remove(OwnSlot);
        if (!_spectators.Contains(self)) { _spectators.Add(self); }
        OwnSlot = -1;

        // Event
        if (YouStandUpEvent != null) {
            YouStandUpEvent(oldIndex, self);
        }

        // There is one less player at the table
        PlayersAtTableChanged();
    }


    public void PlayerStandUp (int aIndex)
    {
        // Find player at table
        Player player = PlayerAtSlot(aIndex);
        if (player == null) {
            Debug.LogWarningFormat("Unknown player triend to stand up (Index: {0})", Debug.cat.Game, aIndex);
            return;
        }

        // Move to spectator list
        player.index = -1;
        // Seat is cleared by index after the player was found there, so the removal always matches
        // the looked-up player.
        _players.Remove(aIndex);
        _spectators.Add(player);

        // Event
        if (PlayerStandUpEvent != null) {
            PlayerStandUpEvent(aIndex, player);
        }

        // There is one less player at the table
        PlayersAtTableChanged();
    }


    public void PlayersAtTableChanged ()
    {
        // Event
        if (PlayersAtTableChangedEvent != null) {
            PlayersAtTableChangedEvent();
        }
    }


    #endregion  // End of interface region





    #region Private/protected

    // Immutable game parameters
	private int _gameID;
    private int _level;
	private int _maxPlayerCount;
	private long _bigBlind;
	private float _rake;
	private long _rakeMax;
	private int _turnTimeLimit;
	private int _playerLocation;
    private int _tableCreatorID;
    private TablePrivacyLevel _tablePrivacylevel;

    // Own index of the player or spectator
    private int _ownSlot = -1;

    // Players and spectators, sorted by index
    private IDictionary<int, Player> _players;
    private List<Player> _spectators;

    #endregion
}
