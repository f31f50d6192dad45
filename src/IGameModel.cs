/*
 * Contract for the per-table game model, made of read-only table settings, player lists, methods
 * that take server updates and events for listeners. Setup goes through SetGameParameters and
 * PlayersAndSpectators, and later changes go through calls such as SpectatorJoin, UpdateChips or
 * PlayerStandUp. Many update methods share a stem with an event, such as Say and ChatEvent or Wait
 * and WaitEvent, but nothing in the interface binds one to the other. Seated players sit in a
 * keyed dictionary, spectators in a plain list, and the user's own seat is OwnSlot.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// <para>
/// Interface for the client-side model containing all data related to the current poker game.<br/>
/// I.e. always just one game per table, not of the whole service in general.<br/>
/// Includes:<br/>
/// * Table-specific data<br/>
/// * Players at table<br/>
/// * Spectators at table<br/>
/// * Chat messages<br/>
/// </para>
/// </summary>
public interface IGameModel
{
	event PokerDelegates.VoidHandler GameInitReadyEvent;
	event PokerDelegates.VoidHandler GameResetEvent;

	event PokerDelegates.SpectatorJoinHandler SpectatorJoinedEvent;
	event PokerDelegates.PlayerJoinHandler PlayerLeftEvent;

	event PokerDelegates.PlayerWearHandler PlayerWearEvent;
	event PokerDelegates.PlayerConsumeHandler PlayerConsumeEvent;

	event PokerDelegates.SayHandler ChatEvent;
	event PokerDelegates.PlayerChipHandler PlayerChipsUpdatedEvent;
	event PokerDelegates.NotEnoughChipsHandler NotEnoughChipsEvent;

	event PokerDelegates.LongHandler FreeBuyinSuccessEvent;

	event PokerDelegates.IntHandler WaitEvent;
	event PokerDelegates.VoidHandler IQRoundEndedEvent;

	event PokerDelegates.IntHandler OwnSlotChangedEvent;
	event PokerDelegates.VoidHandler SitDownFailedEvent;
	/// <summary>
	/// This is the only event here typed as System.Action, and its int and long follow the index
	/// and chips parameters of SitDownSuccess.
	/// </summary>
	event Action<int, long> SitDownSuccessEvent;
	event PokerDelegates.PlayerHandler UserSitDownEvent;

	event PokerDelegates.PlayerStandUpHandler YouStandUpEvent;
	event PokerDelegates.PlayerStandUpHandler PlayerStandUpEvent;

	event PokerDelegates.PlayersAtTableChangedHandler PlayersAtTableChangedEvent;

	// General info
	int GameID { get; }
	int Level { get; }
	int OwnSlot { get; }
	int MaxPlayerCount { get; }
	long BigBlind { get; }
	float Rake { get; }
	long RakeMax { get; }
	int TurnTimeLimit { get; }
	int PlayerLocation { get; }
	int TableCreatorID { get; }
	TablePrivacyLevel TablePrivacyLevel { get; }

	// Table info
	IDictionary<int, Player> Players { get; }
	List<Player> Spectators { get; }
	Player OwnPlayer { get; }
	bool IsSpectating { get; }
	bool IsActivePlayerInThisRound { get; }
	Player PlayerAtSlot(int aSlot);

	/// <summary>
	/// The general-info properties above have getters only, so this call is the interface's one way
	/// to set them; its parameters follow their order.
	/// </summary>
	void SetGameParameters(int aGameID, int aLevel, int aMaxPlayerCount, long aBigBlind, float aRake, long aRakeMax, int aTurnTimeLimit, int aPlayerLocation, int aTableCreatorID, TablePrivacyLevel aTablePrivacyLevel);
	/// <summary>
	/// Takes players and spectators as one list, though the model exposes them apart as Players and
	/// Spectators.
	/// </summary>
	void PlayersAndSpectators(List<Player> aPlayersAndSpectators);

	Player GetPlayer(int aPlayerID);
	void SpectatorJoin(Player aPlayer);
	void PlayerPart(int aPlayerID, int aIndex);

	void PlayerWear(int aItemID, int aUserID);
	void PlayerConsume(int aItemID, int aUserID);

	void Say(int aUserID, int aIndex, int aSmiley);

	void UpdateChips(int aIndex, long aNewAmount);
	void NotEnoughChips(long aChipsNeeded, int aSeconds);
	void FreeBuyinSuccess(long aAmount);

	void Wait(int aSeconds);
	void IQRoundEnded();

	void SitDownSuccess(int aIndex, long aChips);
	void SitDownFailed(string aReason, int aCode);

	void UserSitDown(int aPlayerID, int aIndex, long aChips);

	void YouStandUp();
	void PlayerStandUp(int aIndex);

	void PlayersAtTableChanged();
}
