using System.Collections.Generic;

/// <summary>
/// <para>
/// Interface for the client-side model containing data related to the gaming lobby; all the tables that are running.<br/>
/// Includes:<br/>
/// * Level list<br/>
/// * Available tables<br/>
/// </para>
/// </summary>
public interface ILobbyModel
{
	event PokerDelegates.VoidHandler ShowGameInstructionsEvent;
	event PokerDelegates.VoidHandler TimedOutFromGameEvent;
	event PokerDelegates.BoolHandler IQRoundChangedEvent;
	event PokerDelegates.VoidHandler ReadyForGameEvent;

	event PokerDelegates.LevelHandler LevelsEvent;

	event PokerDelegates.TableHandler TablesChangedEvent;
	event PokerDelegates.TableHandler TablesAddedEvent;
	event PokerDelegates.TableHandler TablesRemovedEvent;

	// Lobby state
	bool ReadyForGame { get; set; }

	// Levels
	Level GetLevel(int aIndex);
	List<Level> GetSubtiers(int aTierID); // Get levels within same tier
	/// <summary>
	/// Maps a level back to the index that GetLevel takes.
	/// </summary>
	int GetLevelIndex(Level aLevel);

	// Player locations
	List<PlayerLocation> PlayerLocations	{ get; set; }
	PlayerLocation GetPlayerLocation(int aLocationID);

	// Working levels and tables
	List<Level> Levels { get; set; }
	/// <summary>
	/// Both lists have setters, so they can be replaced wholesale and not only through TableAdd,
	/// TableChange or TableRemove.
	/// </summary>
	List<Table> Tables { get; set; }

	// Table data handling
	void TableAdd(Table aNewTable);
	void TableChange(Table aTable);
	/// <summary>
	/// Removal needs only the table ID, while add and change take a whole Table.
	/// </summary>
	void TableRemove(int aOldTableID);

	// Handle certain server situations
	void ChosenGameUnavailable(string reason);
	void ShowGameInstructions();
	void TimedOutFromGame();

	void IQRoundChanged(bool aWhileAway);
}
