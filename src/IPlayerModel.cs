/*
 * Contract for the local user's account model, covering chips, gold, fortunes, vanities, on-air
 * messages, daily challenges and friend state. Setters and methods such as SetOwnFortunes,
 * SetFriendStates or NewVanityItemsReceived take incoming data. Queries such as OwnsVanityItem and
 * IsFriendOnline read it back. VoidHandler events announce which part changed, while
 * DailyChallengesUpdated uses a BoolHandler.
 */
using System.Collections.Generic;

/// <summary>
/// <para>
/// Interface for the client-side model containing data related to the game and player.<br/>
/// Includes:<br/>
/// * Player chip amount<br/>
/// * Gold amount<br/>
/// * Fortunes<br/>
/// * Vanities<br/>
/// * Messages
/// </para>
/// </summary>
public interface IPlayerModel
{
	event PokerDelegates.VoidHandler OwnChipsTotalUpdated;
	event PokerDelegates.VoidHandler OwnChipsInGameUpdated;
	event PokerDelegates.VoidHandler OwnGoldUpdated;
	event PokerDelegates.VoidHandler OwnFortunesUpdated;
	event PokerDelegates.VoidHandler OwnVanityItemsUpdated;
	event PokerDelegates.VoidHandler OwnMessagesUpdated;
	event PokerDelegates.VoidHandler FriendStateUpdated;
	event PokerDelegates.BoolHandler DailyChallengesUpdated;

	// Messages
	bool HasOnAirMessages { get; }

	// Player chips
	long OwnChipsTotal { get; set; }
	long OwnChipsInGame { get; set; }
	long OwnChipsInStorage { get; set; }
	int OwnGold { get; set; }

	/// <summary>
	/// Fortunes are exposed three ways and all three are get-only; SetOwnFortunes is the one member
	/// here that takes fortune data.
	/// </summary>
	IList<OwnFortune> OwnFortuneCounts { get; }
	IList<Fortune> OwnFortunes { get; }
	Dictionary<int, int> OwnFortunesDictionary { get; }

	// Daily challenges
	IList<AServDailyChallengesResponse.DailyChallengeInfo> DailyChallenges { get; }
	int DailyChallengesSecondsLeft { get; }

	void SetOwnFortunes(IList<OwnFortune> aOwnFortunes);
	void SetOwnVanities(IList<int> aOwnVanities);
	void SetFriendStates(IList<FriendState> aFriendStates);

	void NewVanityItemsReceived(IList<int> aNewVanityItems);
	void OldVanityItemsLost(List<int> oldVanityItemsLost);

	void SetDailyChallenges(IList<AServDailyChallengesResponse.DailyChallengeInfo> aDailyChallenges, bool aMajor, int aSecondsLeft);
	void SetDailyChallengeClaimed(string aKey);

	bool OwnsVanityItem(int aVanityID);
	/// <summary>
	/// aIncludeAll defaults to false, so a call without it passes false; the same holds for the two
	/// methods below.
	/// </summary>
	IList<ConsumableItem> OwnConsumableItems(bool aIncludeAll = false);
	IList<EmoticonItem> OwnEmoticonItems(bool aIncludeAll = false);
	IList<WearableItem> OwnWearableItems(bool aIncludeAll = false);

	List<OnAirMessage> GetOwnMessages();
	OnAirMessage GetOwnMessageByID(int aMessageID);

	void SetOwnOnAirMessages();
	bool RemoveOwnOnAirMessage(int aMessageID);

	bool IsFriendOnline(int aUserID);
	int FriendLocation(int aUserID);
	int FriendTable(int aUserID);
	TablePrivacyLevel FriendTablePrivacyLevel(int aUserID);
}
