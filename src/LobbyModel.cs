/*
 * Holds the lobby's client-side state (the ready flag, player locations, levels and the table
 * list) and turns each update into events for listeners. The whole-list setters replace the stored
 * list and notify. The Tables setter instead compares the incoming list with the old one by
 * tableid and raises changed, added and removed events in that order. TableAdd, TableChange and
 * TableRemove apply single updates matched by tableid, logging and ignoring nulls, duplicates or
 * unknown ids. The other methods forward notifications to their events, with a few also calling
 * into the UI directly.
 */
using SELRANEX;
using System.Collections.Generic;
using System.Linq;

public class LobbyModel : ILobbyModel
{
    /// <summary>
    /// Only levels and tables start as empty lists; player locations stay null until the
    /// PlayerLocations setter runs, so GetPlayerLocation needs that setter called first.
    /// </summary>
    public LobbyModel()
    {
        _levels = new List<Level>();
        _tables = new List<Table>();
    }



    public event PokerDelegates.VoidHandler ShowGameInstructionsEvent;

    public event PokerDelegates.VoidHandler TimedOutFromGameEvent;

    public event PokerDelegates.BoolHandler IQRoundChangedEvent;

    public event PokerDelegates.VoidHandler ReadyForGameEvent;
    public event PokerDelegates.VoidHandler PlayerLocationsEvent;
    public event PokerDelegates.LevelHandler LevelsEvent;
    public event PokerDelegates.TableHandler TablesChangedEvent;
    public event PokerDelegates.TableHandler TablesAddedEvent;
    public event PokerDelegates.TableHandler TablesRemovedEvent;



    #region ILobbyModel

    public bool ReadyForGame {
        get { return _isReadyForGame; }
        set {
            _isReadyForGame = value;
            // The event fires on every assignment of true, even if the flag was already true;
            // assigning false only stores it.
            if (value && ReadyForGameEvent != null) {
                ReadyForGameEvent();
            }
        }
    }


    public int GetLevelIndex(Level aLevel)
    {
        // Gives -1 when the level is not in the list.
        return _levels.IndexOf(aLevel);
    }


    public Level GetLevel(int aLevelID)
    {
        // Linear scan that returns the first level with a matching id, or null.
        foreach (Level level in _levels) {
            if (level.id == aLevelID) {
                return level;
            }
        }

        return null;
    }


    public List<Level> GetSubtiers(int aTierID)
    {
        List<Level> ret = new List<Level>();

        for (int i=0; i < _levels.Count; i++) {
            Level level = _levels[i];
            if (level.tierid == aTierID) {
                ret.Add(level);
            }
        }

        // Callers get null, not an empty list, when no level has this tierid; matches otherwise
        // keep the order of the levels list.
        if (ret.Count == 0) {
            return null;
        }
        return ret;
    }


    public List<PlayerLocation> PlayerLocations {
        get { return _playerLocations; }
        set {
            _playerLocations = value;
            if (PlayerLocationsEvent != null) {
                PlayerLocationsEvent();
            }
        }
    }


    public PlayerLocation GetPlayerLocation(int aLocationID)
    {
        for (int i = 0; i < _playerLocations.Count; i++) {
            // The stored id is cast to int before comparing with the requested id.
            if ((int)_playerLocations[i].id == aLocationID) {
                return _playerLocations[i];
            }
        }
        return null;
    }



    public List<Level> Levels {
        get { return _levels; }
        set {
            // The given list itself is stored and handed to listeners.
            _levels = value;
            if (LevelsEvent != null) {
                LevelsEvent(_levels);
            }
        }
    }


    public List<Table> Tables {
        get { return _tables; }
        set {
            // Rebuild the lists
            if (value == null) {
                // A null list is logged and ignored, so the old tables and events stay as they
                // were.
                Debug.LogWarningFormat("Received null table data", Debug.cat.Game);
                return;
            }

            // Check for changed tables
            List<Table> changedTables = value.Where(newTable => _tables.Exists(table => table.tableid == newTable.tableid)).ToList();

            // Check for new tables
            List<Table> newTables = value.Where(newTable => !_tables.Exists(table => table.tableid == newTable.tableid)).ToList();

            // Check for removed tables
            List<Table> removedTables = _tables.Where(table => !value.Exists(newTable => newTable.tableid == table.tableid)).ToList();

            _tables = value;

            // Changed event
            if (changedTables.Count > 0 && TablesChangedEvent != null) {
                TablesChangedEvent(changedTables);
            }
            // Added event
            if (newTables.Count > 0 && TablesAddedEvent != null) {
                TablesAddedEvent(newTables);
            }
            // Removed event
            if (removedTables.Count > 0 && TablesRemovedEvent != null) {
                TablesRemovedEvent(removedTables);
            }
        }
    }


    public void TableAdd(Table aNewTable)
    {
        if (aNewTable == null) {
            Debug.LogWarningFormat("Received null table data", Debug.cat.Game);
            return;
        }

        // Already exists?
        Table existingTable = _tables.Find(table => table.tableid == aNewTable.tableid);
        // A second table with a known tableid is logged and dropped, with no event.
        if (existingTable != null) {
            Debug.LogWarningFormat("Table already exists in the table list.\nExisting table: {0}\nNew Table{1}", Debug.cat.Game, existingTable, aNewTable);
            return;
        }

        // New table
        Debug.LogFormat("Adding new table: {0}", Debug.cat.Game, aNewTable);
        _tables.Add(aNewTable);

        // Event
        if (TablesAddedEvent != null) {
            TablesAddedEvent(new List<Table>(){ aNewTable });
        }
    }


    public void TableChange(Table aTable)
    {
        if (aTable == null) {
            Debug.LogWarningFormat("Received null table data", Debug.cat.Game);
            return;
        }

        // Find old table
        int index = _tables.FindIndex(table => table.tableid == aTable.tableid);
        if (index == -1) {
            Debug.LogWarningFormat("Got table change for unknown table: {0}", Debug.cat.Game, aTable);
            return;
        }

        // Replace table
        Debug.LogFormat("Updating table info: {0} -> {1}", Debug.cat.Game, _tables[index], aTable);
        // The new object replaces the old one at the same position, keeping list order.
        _tables[index] = aTable;

        // Event
        if (TablesChangedEvent != null) {
            TablesChangedEvent(new List<Table>() { aTable });
        }
    }


    public void TableRemove(int aOldTableID)
    {
        // Which table is the old table?
        int index = _tables.FindIndex(table => table.tableid == aOldTableID);
        if (index == -1) {
            Debug.LogWarningFormat("Could not remove unknown table from the table list (Table ID: {0})", Debug.cat.Game, aOldTableID);
            return;
        }

        // Remove the table
        Debug.LogFormat("Removing table from table list: {0}", Debug.cat.Game, _tables[index]);
        // The table is read before RemoveAt so the removed event can still carry it.
        Table table = _tables[index];
        _tables.RemoveAt(index);

        // Event
        if (TablesRemovedEvent != null) {
            TablesRemovedEvent(new List<Table>() { table });
        }
    }

    public void ChosenGameUnavailable(string reason)
    {
        // Shows a generic dialog with a fixed message and an OK button; no event is raised.
        GenericParameters genericParams = new GenericParameters("Table you tried to join was just removed",
            aHasConfirmButton: true, aButtonText: "OK", aDialogClosedNotify: null);
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Generic, genericParams);

    }

    public void ShowGameInstructions()
    {
        if (ShowGameInstructionsEvent != null) {
            ShowGameInstructionsEvent();
        }

        // Runs after the event, so listeners see the instructions event before the lobby UI is
        // told about a first entry.
        LobbyUIController.userEnteringLobbyFirstTimeEver();
    }

    public void TimedOutFromGame()
    {
        if (TimedOutFromGameEvent != null) {
            TimedOutFromGameEvent();
        }
    }

    // whileAway is true for the sit out question
    public void IQRoundChanged(bool aWhileAway)
    {
        if (IQRoundChangedEvent != null) {
            IQRoundChangedEvent(aWhileAway);
        }
    }

    #endregion



    /// <summary>
    /// Starts false until ReadyForGame is set.
    /// </summary>
    private bool _isReadyForGame;
    private List<PlayerLocation> _playerLocations;
    private List<Level> _levels;
    private List<Table> _tables;
}
