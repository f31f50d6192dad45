/*
 * Caches the local player's wealth, owned fortunes and vanity items, On Air messages, friend
 * presence and daily challenges, and raises an event after most updates so listeners can read the
 * new values back from the properties. Catalog data comes from PokerIQLogic.Instance.FortuneModel,
 * so SetOwnFortunes and the Own*Items queries need that model loaded first. On Air messages are
 * pulled as raw messages from IQFront.playersModel, parsed by type into OnAirMessage objects with
 * typed data, filtered, and sorted by priority, then by message id, both descending. Vanity
 * ownership checks report false and log an error until a non-empty list has been set. Friend
 * lookups return fixed defaults for user ids with no stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IQ;
using IQ.JSON;
using SELRANEX;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

// The iQ PlayerModel stores user-specific data on the Client that does not necessarily need to be kept updated all the time.
// It holds the following:
//  -   Own Wealth (a single total number of chips that loads immediately)
//			- Total includes chips in game
// 	- 	Own Gold
//	-	Own On Air messages

public class PlayerModel : IPlayerModel
{
	/// <summary>
	/// These handlers receive no data, and each fires whenever its setter or Set method runs, even
	/// if the value is unchanged.
	/// </summary>
	public event PokerDelegates.VoidHandler OwnChipsTotalUpdated;
	public event PokerDelegates.VoidHandler OwnChipsInGameUpdated;
	public event PokerDelegates.VoidHandler OwnGoldUpdated;
	public event PokerDelegates.VoidHandler OwnFortunesUpdated;
	public event PokerDelegates.VoidHandler OwnVanityItemsUpdated;
	public event PokerDelegates.VoidHandler OwnMessagesUpdated;
	public event PokerDelegates.VoidHandler FriendStateUpdated;

	/// <summary>
	/// Handlers receive the aMajor flag given to SetDailyChallenges.
	/// </summary>
	public event PokerDelegates.BoolHandler DailyChallengesUpdated;

	// Own wealth includes chips in game and chips not in game.
	private long _ownChipsTotal;
	private long _ownChipsInGame;
	/// <summary>
	/// Zero means no storage value was supplied, and the getter then derives one from the total and
	/// in-game values.
	/// </summary>
	private long _ownChipsInStorage;
	private int _ownGold;
	private IList<Fortune> _ownFortunes = new List<Fortune>();
	/// <summary>
	/// Holds exactly what SetOwnFortunes received, including entries whose id has no catalog
	/// fortune.
	/// </summary>
	private IList<OwnFortune> _ownFortuneCounts = new List<OwnFortune>();
	private List<OnAirMessage> _ownOnAirMessages;
	/// <summary>
	/// Maps fortune id to owned amount. After SetOwnFortunes it has one entry per catalog fortune,
	/// and unowned ones hold 0.
	/// </summary>
	private Dictionary<int, int> _ownFortunesDictionary = new Dictionary<int, int>();
	/// <summary>
	/// Stays empty until SetOwnVanities runs. OwnsVanityItem reads an empty list as not yet loaded.
	/// </summary>
	private IList<int> _ownVanities = new List<int>();
	/// <summary>
	/// Keyed by user id. Entries are added or overwritten but never removed.
	/// </summary>
	private IDictionary<int, FriendState> _friendStates;
	/// <summary>
	/// Stays null until SetDailyChallenges runs, and it may be set to null or an empty list there.
	/// </summary>
	private IList<AServDailyChallengesResponse.DailyChallengeInfo> _dailyChallenges;
	/// <summary>
	/// Stored as given and not counted down by this class.
	/// </summary>
	private int _dailyChallengeSecondsLeft;

	public PlayerModel() : base()
	{
		_ownFortunes = new List<Fortune>();
		_ownOnAirMessages = new List<OnAirMessage>();
		_friendStates = new Dictionary<int, FriendState>();
	}

	// Whether any owned message is an On Air message
	public bool HasOnAirMessages
	{
		get
		{
			// Counts only converted messages. Raw messages still waiting in playersModel are not
			// seen until SetOwnOnAirMessages runs.
			return _ownOnAirMessages.Count > 0;
		}
	}

	// Public getters
	public long OwnChipsTotal
	{
		get
		{
			return _ownChipsTotal;
		}
		set
		{
			_ownChipsTotal = value;

			if (this.OwnChipsTotalUpdated != null)
			{
				this.OwnChipsTotalUpdated();
			}
		}
	}

	public long OwnChipsInGame
	{
		get
		{
			return _ownChipsInGame;
		}
		set
		{
			_ownChipsInGame = value;

			if (this.OwnChipsInGameUpdated != null)
			{
				this.OwnChipsInGameUpdated();
			}
		}
	}

	// If no chips supplied from the server, we will extrapolate it by subtracting chips in game from total chips
	public long OwnChipsInStorage
	{
		get
		{
			// Example: total 5000 and in game 1200 with storage never set gives 3800. A real
			// storage value of 0 cannot be told apart from unset and also gives the derived value.
			if (_ownChipsInStorage == 0)
			{
				return (_ownChipsTotal - _ownChipsInGame);
			}
			else
			{
				return _ownChipsInStorage;
			}
		}
		set
		{
			// Unlike the other wealth setters, this one raises no event.
			_ownChipsInStorage = value;
		}
	}

	public int OwnGold
	{
		get
		{
			return _ownGold;
		}
		set
		{
			_ownGold = value;

			if (this.OwnGoldUpdated != null)
			{
				this.OwnGoldUpdated();
			}
		}
	}

	public IList<OwnFortune> OwnFortuneCounts
	{
		get
		{
			// Returns the stored list itself, so edits made by callers change the model without
			// raising OwnFortunesUpdated.
			return _ownFortuneCounts;
		}
	}

	public IList<Fortune> OwnFortunes
	{
		get
		{
			return _ownFortunes;
		}
	}

	public Dictionary<int, int> OwnFortunesDictionary
	{
		get
		{
			return _ownFortunesDictionary;
		}
	}

	public IList<AServDailyChallengesResponse.DailyChallengeInfo> DailyChallenges
	{
		get
		{
			return _dailyChallenges;
		}
	}

	public int DailyChallengesSecondsLeft
	{
		get
		{
			return _dailyChallengeSecondsLeft;
		}
	}

	public void SetOwnFortunes(IList<OwnFortune> aOwnFortunes)
	{
		// aOwnFortunes must not hold the same id twice, because the ToDictionary call below throws
		// on duplicate keys. That throw would come after _ownFortuneCounts and _ownFortunes have
		// already been replaced.
		_ownFortuneCounts = aOwnFortunes;

		// Create the list of fortunes the user owns
		_ownFortunes = PokerIQLogic.Instance.FortuneModel.Fortunes
			.Where(fortune => aOwnFortunes.Any(ownFortune => ownFortune.id == fortune.id))
			.ToList();

		// Store a dictionary of how many of each fortune the player owns, so that this can trigger
		// an update any time either fortunes or the dictionary of owned fortunes are updated
		_ownFortunesDictionary = aOwnFortunes
			.Where(ownFortune => _ownFortunes.Any(_fortune => ownFortune.id == _fortune.id))
			.ToDictionary(fortune => fortune.id, fortune => fortune.amount);

		// If any fortunes could not be mapped to real fortunes, flag an error
		if (_ownFortunesDictionary.Count != aOwnFortunes.Count)
		{
			// Repeats the match test to name the ids that have no catalog fortune. It runs only
			// when some entries were dropped.
			string[] idsWithInvalidMatches = aOwnFortunes.Where(ownFortune => !_ownFortunes.Any(_fortune => ownFortune.id == _fortune.id)).Select(f => f.id.ToString()).ToArray();
			Debug.LogWarning("Invalid Fortune IDs for a fortune in OwnFortunes. Invalid IDs: " + string.Join(", ", idsWithInvalidMatches));
		}

		// Add any fortunes to own fortunes that the player does not currently have, so they can be dealt with when sold as well
		// @note: This information is added to the dictionary for sanity, since it cannot be accomplished in an update statement
		foreach (Fortune fortune in PokerIQLogic.Instance.FortuneModel.Fortunes)
		{
			// TryGetValue leaves count at 0 for a missing id. Example: catalog ids 1, 2, 3 with
			// owned {1:4} become {1:4, 2:0, 3:0}.
			int count = 0;

			_ownFortunesDictionary.TryGetValue(fortune.id, out count);

			_ownFortunesDictionary[fortune.id] = count;
		}

		if (this.OwnFortunesUpdated != null)
		{
			// Fires only after all three fortune collections have been replaced.
			this.OwnFortunesUpdated();
		}
	}

	public void SetOwnVanities(IList<int> aOwnVanities)
	{
		if (aOwnVanities.Count == 0)
		{
			// An empty list is logged but still stored, so OwnsVanityItem will treat the player as
			// not loaded.
			Debug.LogError("PlayerModel::SetOwnVanities: Received empty OWN_VANITY_ITEMS list from server - it should not be empty!");
		}

		// Keeps the caller's list itself, which NewVanityItemsReceived and OldVanityItemsLost
		// later edit in place, so it must be a list that allows adding and removing.
		_ownVanities = aOwnVanities;

		if (this.OwnVanityItemsUpdated != null)
		{
			this.OwnVanityItemsUpdated();
		}
	}

	public void NewVanityItemsReceived(IList<int> aNewVanityItemsReceived)
	{
		if (aNewVanityItemsReceived.Count == 0)
		{
			// An empty update is only logged. The loop does nothing and the event still fires.
			Debug.LogError("PlayerModel::NewVanityItemsReceived: Received empty update for new vanity items list from server - it should not be empty!");
		}

		foreach (int itemID in aNewVanityItemsReceived)
		{
			// Ids already owned are skipped, so this path never adds a duplicate.
			if (_ownVanities.Contains(itemID))
			{
				Debug.LogWarningFormat("User already owns the received vanity item (id: {0}). Continuing with other updates.", itemID);
				continue;
			}

			_ownVanities.Add(itemID);
		}

		if (this.OwnVanityItemsUpdated != null)
		{
			this.OwnVanityItemsUpdated();
		}
	}

	public void OldVanityItemsLost(List<int> oldVanityItemsLost)
	{
		if (oldVanityItemsLost.Count == 0)
		{
			// Unlike the add path, an empty update returns early and raises no event.
			Debug.LogError("PlayerModel::OldVanityItemsLost: Received empty update for old vanity items list from server - it should not be empty!");
			return;
		}

		foreach (int itemID in oldVanityItemsLost)
		{
			if (!_ownVanities.Contains(itemID))
			{
				Debug.LogWarning("User does not own the removed vanity item (id: " + itemID + "). Continuing with other updates.");
				continue;
			}

			// Remove drops only the first matching entry.
			_ownVanities.Remove(itemID);
		}

		if (this.OwnVanityItemsUpdated != null)
		{
			this.OwnVanityItemsUpdated();
		}
	}

	public bool OwnsVanityItem(int aVanityID)
	{
		// A player who really owns no items looks the same as one whose list has not arrived, and
		// both get false.
		if (_ownVanities.Count == 0)
		{
			Debug.LogError("PlayerModel::OwnsVanityItem: We do not yet have a list of player's vanity items! Unable to confirm if player owns vanity item with ID '" + aVanityID + "'");
			return false;
		}

		if (_ownVanities.Contains(aVanityID))
		{
			return true;
		}

		return false;
	}

	// Returns a list of all consumable items and ownership status
	public IList<ConsumableItem> OwnConsumableItems(bool aIncludeAll = false)
	{
		// Owned items come first in catalog order. With aIncludeAll the unowned items follow, so
		// every catalog item appears exactly once. Example: catalog [A, B, C] with only B owned
		// gives [B], or [B, A, C] with aIncludeAll.
		IList<ConsumableItem> items = new List<ConsumableItem>();

		// The items carry no ownership flag, so callers must use the aIncludeAll split or
		// OwnsVanityItem to tell owned from unowned.
		for (int i = 0; i < PokerIQLogic.Instance.FortuneModel.GetConsumableItems().Count; i++)
		{
			if (this.OwnsVanityItem(PokerIQLogic.Instance.FortuneModel.GetConsumableItems()[i].id))
			{
				items.Add(PokerIQLogic.Instance.FortuneModel.GetConsumableItems()[i]);
			}
		}

		if (aIncludeAll)
		{
			for (int j = 0; j < PokerIQLogic.Instance.FortuneModel.GetConsumableItems().Count; j++)
			{
				if (!this.OwnsVanityItem(PokerIQLogic.Instance.FortuneModel.GetConsumableItems()[j].id))
				{
					items.Add(PokerIQLogic.Instance.FortuneModel.GetConsumableItems()[j]);
				}
			}
		}

		return items;
	}

	// Returns a list of all emoticon items and ownership status
	public IList<EmoticonItem> OwnEmoticonItems(bool aIncludeAll = false)
	{
		// Uses the same two-pass ordering as OwnConsumableItems, over the emoticon catalog.
		IList<EmoticonItem> items = new List<EmoticonItem>();

		for (int i = 0; i < PokerIQLogic.Instance.FortuneModel.GetEmoticonItems().Count; i++)
		{
			if (this.OwnsVanityItem(PokerIQLogic.Instance.FortuneModel.GetEmoticonItems()[i].id))
			{
				items.Add(PokerIQLogic.Instance.FortuneModel.GetEmoticonItems()[i]);
			}
		}

		if (aIncludeAll)
		{
			for (int j = 0; j < PokerIQLogic.Instance.FortuneModel.GetEmoticonItems().Count; j++)
			{
				if (!this.OwnsVanityItem(PokerIQLogic.Instance.FortuneModel.GetEmoticonItems()[j].id))
				{
					items.Add(PokerIQLogic.Instance.FortuneModel.GetEmoticonItems()[j]);
				}
			}
		}

		return items;
	}

	// Returns a list of all wearable items and ownership status
	public IList<WearableItem> OwnWearableItems(bool aIncludeAll = false)
	{
		// Uses the same two-pass ordering as OwnConsumableItems, over the wearable catalog.
		IList<WearableItem> items = new List<WearableItem>();

		for (int i = 0; i < PokerIQLogic.Instance.FortuneModel.GetWearableItems().Count; i++)
		{
			if (this.OwnsVanityItem(PokerIQLogic.Instance.FortuneModel.GetWearableItems()[i].id))
			{
				items.Add(PokerIQLogic.Instance.FortuneModel.GetWearableItems()[i]);
			}
		}

		if (aIncludeAll)
		{
			for (int j = 0; j < PokerIQLogic.Instance.FortuneModel.GetWearableItems().Count; j++)
			{
				if (!this.OwnsVanityItem(PokerIQLogic.Instance.FortuneModel.GetWearableItems()[j].id))
				{
					items.Add(PokerIQLogic.Instance.FortuneModel.GetWearableItems()[j]);
				}
			}
		}

		return items;
	}

	public List<OnAirMessage> GetOwnMessages()
	{
		// Conversion runs lazily on an empty list. If playersModel also has no messages, the same
		// empty list is returned.
		if (_ownOnAirMessages.Count == 0)
		{
			this.SetOwnOnAirMessages();
		}
		
		return _ownOnAirMessages;
	}

	public OnAirMessage GetOwnMessageByID(int aMessageID)
	{
		for(int i = 0; i < _ownOnAirMessages.Count; i++)
		{
			if(_ownOnAirMessages[i].message_id == aMessageID)
			{
				return _ownOnAirMessages[i];
			}
		}
		
		// An unknown id returns a new default OnAirMessage instead of null, so callers must
		// inspect its fields to detect a miss.
		return new OnAirMessage();
	}
	
	public void SetOwnOnAirMessages()
	{
		IList<IQMessagesResponse.Message> messages = PokerIQLogic.Instance.IQFront.playersModel.GetOwnMessages();
		
		if (messages.Count == 0)
		{
			// Returning here keeps the previously converted list and raises no event.
			return;
		}

		_ownOnAirMessages.Clear();
		// Converted messages collect here and replace the cached list only after the loop. A
		// message that hits a continue is never added.
		var messageParamsList = new List<OnAirMessage>();

		// Common message params
		Debug.Log("PlayerModel::SetOwnOnAirMessages: we currently have data for " + PokerIQLogic.Instance.FortuneModel.Fortunes.Count + " fortunes");
		// Each raw message is copied into an OnAirMessage and matched on its lower-cased type
		// name, so matching ignores case. A null type would throw at that call.
		for (int i = 0; i < messages.Count; i++)
		{
			var messageParams = new OnAirMessage(messages[i].message_id,
					messages[i].target,
					messages[i].to,
					messages[i].priority,
					messages[i].type,
					messages[i].cooldown,
					messages[i].headline,
					messages[i].message,
					messages[i].foreign_id,
					messages[i].ts);
			
			if(messages[i].player!=null)
			{
				//serialize player into a Json from messages[i].player, then get player from pim
				IQUserResponse response = JsonConvert.DeserializeObject<IQUserResponse>(messages[i].player.ToString());
				// The embedded player JSON is re-parsed into IQUserResponse and looked up by id.
				// If it is missing, it is added to playersModel, so messages share the cached
				// Player instance.
				IQ.Player player = PokerIQLogic.Instance.IQFront.playersModel.GetPlayer(response.id, false);
				if(player==null)
					player = PokerIQLogic.Instance.IQFront.playersModel.AddPlayer(response, false, response.type);
				
				messageParams.player = player;
			}
			
			//Assign specific things per message type
			switch (messages[i].type.ToLower())
			{
				case "usergotfortuneitem":
					// If variables is absent, data stays null, CheckOnAirData fails, and the
					// message is dropped.
					if(messages[i].variables!=null)
						messageParams.data = JsonConvert.DeserializeObject<OnAirMessageFortune>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageFortune>(messageParams.data))
						continue;
					
					OnAirMessageFortune dataUserGotFortuneItem = messageParams.data as OnAirMessageFortune;
					messageParams.FortuneID = dataUserGotFortuneItem.fortune_id;
					messageParams.ChipReward = dataUserGotFortuneItem.chip_reward;
					messageParams.UserID = dataUserGotFortuneItem.user_id;
					messageParams.ButtonDestination = dataUserGotFortuneItem.button_destination;

					// Skip display of this On Air message if we currently have no valid fortune data for it
					if (PokerIQLogic.Instance.FortuneModel.GetFortune(messageParams.FortuneID) == null)
					{
						Debug.LogErrorFormat("PlayerModel::SetOwnOnAirMessages: On Air message ID {0} (type 'usergotfortuneitem') refers to Fortune ID {1}, which we do not have data for! Ignoring.", messages[i].message_id, messageParams.FortuneID);
						continue;
					}
					
					break;
				// Reads the same fields as usergotfortuneitem and is likewise dropped when the
				// catalog lacks the fortune.
				case "globalfortuneitem":
					if(messages[i].variables!=null)
						messageParams.data = JsonConvert.DeserializeObject<OnAirMessageFortune>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageFortune>(messageParams.data))
						continue;
					
					OnAirMessageFortune messageDataGlobalFortune = messageParams.data as OnAirMessageFortune;
					messageParams.ChipReward = messageDataGlobalFortune.chip_reward;
					messageParams.UserID = messageDataGlobalFortune.user_id;
					messageParams.ButtonDestination = messageDataGlobalFortune.button_destination;
					messageParams.FortuneID = messageDataGlobalFortune.fortune_id;

					// Skip display of this On Air message if we currently have no valid fortune data for it
					if (PokerIQLogic.Instance.FortuneModel.GetFortune(messageParams.FortuneID) == null)
					{
						Debug.LogErrorFormat("PlayerModel::SetOwnOnAirMessages: On Air message ID {0} (type 'globalfortuneitem') refers to Fortune ID {1}, which we do not have data for! Ignoring.", messages[i].message_id, messageParams.FortuneID);
						continue;
					}
					
					break;
				// The four friend podium variants share one parser. Position and PositionValue
				// come from position and position_rank.
				case "friendpodiumposition":
				case "friendpodiumposition1":
				case "friendpodiumposition2":
				case "friendpodiumposition3":
					if(messages[i].variables!=null)
						messageParams.data = JsonConvert.DeserializeObject<OnAirMessageWealth>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageWealth>(messageParams.data))
						continue;
					
					OnAirMessageWealth dataFriendPodium = messageParams.data as OnAirMessageWealth;
					
					messageParams.ChipReward = dataFriendPodium.chip_reward;
					messageParams.UserID = dataFriendPodium.user_id;
					messageParams.ButtonDestination = dataFriendPodium.button_destination;
					messageParams.Position = dataFriendPodium.position;
					messageParams.PositionValue = dataFriendPodium.position_rank;

					break;
				// Unlike the other podium types, city podium sets no Position or PositionValue.
				case "citypodiumposition":
					if(messages[i].variables!=null)
						messageParams.data = JsonConvert.DeserializeObject<OnAirMessageWealth>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageWealth>(messageParams.data))
						continue;
					
					OnAirMessageWealth dataCityPodium = messageParams.data as OnAirMessageWealth;
					
					messageParams.ChipReward = dataCityPodium.chip_reward;
					messageParams.UserID = dataCityPodium.user_id;
					messageParams.ButtonDestination = dataCityPodium.button_destination;
					
					break;
				case "countrypodiumposition":
				case "countrypodiumposition1":
				case "countrypodiumposition2":
				case "countrypodiumposition3":
					if(messages[i].variables!=null)
						messageParams.data = JsonConvert.DeserializeObject<OnAirMessageWealth>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageWealth>(messageParams.data))
						continue;
					
					OnAirMessageWealth dataCountryPodium = messageParams.data as OnAirMessageWealth;
					
					messageParams.ChipReward = dataCountryPodium.chip_reward;
					messageParams.UserID = dataCountryPodium.user_id;
					messageParams.ButtonDestination = dataCountryPodium.button_destination;
					messageParams.Position = dataCountryPodium.position;
					messageParams.PositionValue = dataCountryPodium.position_rank;
					
					break;
				case "globalpodiumposition":
				case "globalpodiumposition1":
				case "globalpodiumposition2":
				case "globalpodiumposition3":
					if(messages[i].variables!=null)
						messageParams.data = JsonConvert.DeserializeObject<OnAirMessageWealth>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageWealth>(messageParams.data))
						continue;
					
					OnAirMessageWealth dataGlobalPodium = messageParams.data as OnAirMessageWealth;
					
					messageParams.ChipReward = dataGlobalPodium.chip_reward;
					messageParams.UserID = dataGlobalPodium.user_id;
					messageParams.ButtonDestination = dataGlobalPodium.button_destination;
					messageParams.Position = dataGlobalPodium.position;
					messageParams.PositionValue = dataGlobalPodium.position_rank;
					
					break;
				// Keeps separate image URLs for the standard and phone layouts.
				case "bigpicture":
					if(messages[i].variables!=null)
                		messageParams.data = JsonConvert.DeserializeObject<OnAirMessageBigPicture>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageBigPicture>(messageParams.data))
						continue;

					OnAirMessageBigPicture dataBigPicture = messageParams.data as OnAirMessageBigPicture;
					
					messageParams.ChipReward = dataBigPicture.chip_reward;
					messageParams.UserID = dataBigPicture.user_id;
					messageParams.ButtonDestination = dataBigPicture.button_destination;
					messageParams.ImageURL = dataBigPicture.image_url;
					messageParams.ImageURLPhone = dataBigPicture.mobile_image_url;
					
					break;
				// UserID comes from inviting_user, and no ChipReward is set.
				case "userinvitetoplay":
					if(messages[i].variables!=null)
                		messageParams.data = JsonConvert.DeserializeObject<OnAirMessageInviteToPlay>(messages[i].variables.ToString());
					if(!CheckOnAirData<OnAirMessageInviteToPlay>(messageParams.data))
						continue;

					OnAirMessageInviteToPlay dataInviteToPlay = messageParams.data as OnAirMessageInviteToPlay;
					
					messageParams.UserID = dataInviteToPlay.inviting_user;
					messageParams.ButtonDestination = dataInviteToPlay.button_destination;
					
					break;
				default:
					// An unrecognized type is never kept, and a delete request is sent for it on
					// every run until playersModel stops returning it.
					Debug.LogErrorFormat("PlayersModel::SetOwnMessages: On Air message ID {0} type unrecognized ({1}). Ignoring and telling server to delete it", messages[i].message_id, messages[i].type);

					// Tell server to delete this unrecognized message, then continue processing other messages
					PokerIQLogic.Instance.CommonController.OnAirMessageDelete(messages[i].message_id);
					continue;
			}
			
			messageParamsList.Add(messageParams);
		}
		
		// Example: priorities 2, 5, 5 with ids 10, 3, 7 sort to (5,7), (5,3), (2,10).
		_ownOnAirMessages = messageParamsList.OrderByDescending(p=>p.priority).ThenByDescending(i=>i.message_id).ToList();
		
		if (this.OwnMessagesUpdated != null)
		{
			this.OwnMessagesUpdated();
		}
	}

	public void SetFriendStates(IList<FriendState> aFriendStates)
	{
		// This merges rather than replaces, so states for users missing from aFriendStates stay as
		// they were.
		foreach (FriendState friendState in aFriendStates)
		{
			_friendStates[friendState.userid] = friendState;
		}

		if (this.FriendStateUpdated != null)
		{
			this.FriendStateUpdated();
		}
	}

	public void SetDailyChallenges(IList<AServDailyChallengesResponse.DailyChallengeInfo> aDailyChallenges, bool aMajor, int aSecondsLeft)
	{
        if(aDailyChallenges == null || aDailyChallenges.Count == 0)
        {
            // Null or empty input is logged and then stored anyway, so DailyChallenges may return
            // null afterwards.
            SELRANEX.Debug.LogWarningFormat("Daily Challenges is null or empty. Challenges will be reset (major: {0}, secondsleft: {1})", SELRANEX.Debug.cat.Daily, aMajor,aSecondsLeft); 
        }

		_dailyChallenges = aDailyChallenges;
		_dailyChallengeSecondsLeft = aSecondsLeft;

        if (this.DailyChallengesUpdated != null)
		{
			this.DailyChallengesUpdated(aMajor);
		}
	}

	//This function doesn't do much but we used to not have the claimed info as part of the object
	public void SetDailyChallengeClaimed(string aKey)
	{
	}

	public bool RemoveOwnOnAirMessage(int aMessageID)
	{
		// Only the first local message with the id is removed.
		bool messageRemoved = false;

		for (int i = 0; i < _ownOnAirMessages.Count; i++)
		{
			if (aMessageID == _ownOnAirMessages[i].message_id)
			{
				_ownOnAirMessages.RemoveAt(i);
				messageRemoved = true;
				break;
			}
		}

		// Remove message via playersModel
		PokerIQLogic.Instance.IQFront.playersModel.RemoveOwnMessage(aMessageID);

		// playersModel removal above runs even when no local message matched, but the event fires
		// only when one did.
		if (messageRemoved && this.OwnMessagesUpdated != null)
		{
			this.OwnMessagesUpdated();
		}

		return messageRemoved;
	}

	private bool CheckOnAirData<T>(OnAirMessage.OnAirMessageData aData) where T : OnAirMessage.OnAirMessageData
	{
		// Passes only when aData is non-null and is an instance of T. A null result and data of
		// another type both fail.
		T _typedData = aData as T;
		if(_typedData == null)
		{
            Debug.LogWarningFormat("PlayersModel::CheckOnAirData: Expected data for '{0}' but received none. Ignoring On Air message", typeof(T));
		}

		return _typedData != null;
	}

	public bool IsFriendOnline(int aUserID)
	{
		FriendState friendState;
		_friendStates.TryGetValue(aUserID, out friendState);
		// A user with no stored state counts as offline.
		return friendState != null && friendState.online;
	}
	public int FriendLocation(int aUserID)
	{
		FriendState friendState;
		_friendStates.TryGetValue(aUserID, out friendState);
		// A user with no stored state gets location -1.
		return friendState != null ? friendState.locationid : -1;
	}
	public int FriendTable(int aUserID)
	{
		FriendState friendState;
		_friendStates.TryGetValue(aUserID, out friendState);
		// A user with no stored state gets table 0.
		return friendState != null ? friendState.tableid : 0;
	}
	public TablePrivacyLevel FriendTablePrivacyLevel(int aUserID)
	{
		FriendState friendState;
		_friendStates.TryGetValue(aUserID, out friendState);
		// A user with no stored state gets TablePrivacyLevel.Public.
		return friendState != null ? friendState.tableprivacylevel : TablePrivacyLevel.Public;
	}
}
