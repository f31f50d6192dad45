using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using IQ;

public class SidebarScrollList : MonoBehaviour
{
	[Header("Settings")]
	public bool PrintDebug;

	[Header("References")]
	public GameObject UnknownCityPrefab;
	public GameObject PlayerSlotPrefab;
	public GameObject BuddyRequestSlotPrefab;
	public RectTransform List;
	public ScrollRect ScrollList;

	const string SIDEBARPLAYERSLOT_PREFABKEY = "sidebarplayerslotprefab";
	const string SIDEBARBUDDYREQUESTSLOT_PREFABKEY = "sidebarbuddyrequestslotprefab";
	const string SIDEBARUNKNOWNCITY_PREFABKEY = "sidebarunknowncityprefab";

	GameObject _unknownCityInfo = null;
	IEnumerator _populateCoroutine = null;

	private int _buddyRequestSlotCounter = 0;
	private int _maxBuddyRequestsInList = 2;

	private Dictionary<IQ.Player, SidebarPlayerSlot> _playerPrefabs = new Dictionary<IQ.Player, SidebarPlayerSlot>();


	public void InitWith(ScoreModel.ScoreType aScoreType, IList<IQ.Player> aPlayers, int aSkippedRanks = 0)
	{
		// A city leaderboard without the user's city shows only the help entry and never fills
		// player slots.
		if (aScoreType == ScoreModel.ScoreType.CITY &&
		    string.IsNullOrEmpty(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().city))
		{
			// We're looking at the City Leaderboard, but we don't know for what city. Show the help text and buddy requests
			if (PrintDebug)
				Debug.LogWarningFormat("SidebarScrollList.InitWith (City Leaderboard): We don't know the player's City, showing help text");
			
			// Only global scores get buddy requests, so this call just resets the counter and
			// releases leftover request slots.
			ConfigureBuddyRequestSlots(aScoreType);

			// Deactivate existing elements in the scroll list
			for (int i=0; i<List.childCount; i++)
				List.GetChild(i).gameObject.SetActive(false);

			// The help entry is pooled once and reused on later calls.
			if (_unknownCityInfo == null)
			{
				// Instantiate the "unknown city" info
				if (!PrefabPool.Instance.DoesPoolExist(SIDEBARUNKNOWNCITY_PREFABKEY))
					PrefabPool.Instance.CreatePool(SIDEBARUNKNOWNCITY_PREFABKEY, UnknownCityPrefab, 1);

				_unknownCityInfo = PrefabPool.Instance.GetFromPool(SIDEBARUNKNOWNCITY_PREFABKEY);
				_unknownCityInfo.transform.SetParent(List, false);
			}

			_unknownCityInfo.SetActive(true);
			// The help entry is kept at the top above any hidden slots.
			_unknownCityInfo.transform.SetAsFirstSibling();

			return;
		}

		if (_unknownCityInfo != null)
			_unknownCityInfo.SetActive(false);

		ConfigureBuddyRequestSlots(aScoreType);

		if (PrintDebug)
			Debug.LogFormat("SidebarScrollList.InitWith (): aScoreType: {0} (with {1} entries)", aScoreType, aPlayers.Count);

		// Start updating the contents
		if (_populateCoroutine != null)
			StopCoroutine(_populateCoroutine);

		// A coroutine started while inactive would not run, so it is only stored. The populate is
		// deferred until the object is active again.
		_populateCoroutine = UpdateContent(aScoreType, aPlayers, false, aSkippedRanks);

		if (gameObject.activeInHierarchy)
			StartCoroutine(_populateCoroutine);
	}

	public void InitWith(IDictionary<int, Player> aPlayerDictionary)
	{
		// Start updating the contents
		if (_populateCoroutine != null)
			StopCoroutine(_populateCoroutine);

		for (int i=0; i<List.childCount; i++)
			List.GetChild(i).gameObject.SetActive(false);
		
		bool _doInit = true;
		// Table players are not shown in the lobby; the list stays cleared.
		if (aPlayerDictionary == null || aPlayerDictionary.Count == 0 || StateEngine.CurrentState == StateEngine.LOBBY)
			_doInit = false;

		List<IQ.Player> _playerList = new List<IQ.Player>();
		Player _playerObj = new Player();

		if (_doInit)
		{
			// Only seats 0 to 8 are read; other keys are ignored.
			for (int i=0; i<9; i++)
			{
				_playerObj = null;
				aPlayerDictionary.TryGetValue(i, out _playerObj);
				if (_playerObj != null && _playerObj.iqPlayer != null)
				{
					_playerList.Add(_playerObj.iqPlayer);
				}
			}
		}

		if (_playerList.Count == 0)
			_doInit = false;

		if (_doInit)
			InitWith(ScoreModel.ScoreType.TABLE, _playerList);
	}

	void ConfigureBuddyRequestSlots(ScoreModel.ScoreType aScoreType)
	{
		_buddyRequestSlotCounter = 0;

		// Add buddy requests in case we are viewing global scores
		if (aScoreType == ScoreModel.ScoreType.WORLD &&
			PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count > 0)
		{
			// Get the buddy requests (move in reverse order since we are setting sibling index of the last ones be => top of the list)
			for (int i = Mathf.Min(PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count, _maxBuddyRequestsInList)-1; i>=0; i--)
			{
				GameObject buddyRequestGO;

				int childCount = List.childCount;
				// Could already use the current list element
				if (childCount > _buddyRequestSlotCounter &&
					List.GetChild(_buddyRequestSlotCounter).GetComponent<SidebarBuddyRequestSlot>())
				{
					buddyRequestGO = List.GetChild(_buddyRequestSlotCounter).gameObject;
				}
				// We have to create a new list element
				else
				{
					buddyRequestGO = PrefabPool.Instance.GetFromPoolAndParent(SIDEBARBUDDYREQUESTSLOT_PREFABKEY, List.gameObject);
				}

				buddyRequestGO.name = "Buddy Request " + PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests[i].id;
				buddyRequestGO.GetComponent<SidebarBuddyRequestSlot>().Init(PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests[i]);

				// Iterating in reverse while the index counts up puts the last request at the top
				// of the list.
				buddyRequestGO.transform.SetSiblingIndex(_buddyRequestSlotCounter);
				
				_buddyRequestSlotCounter++;
			}
		}

		// Disable the remaining buddy request slots
		for (int i = _buddyRequestSlotCounter; i < List.childCount; i++)
		{
			// As soon as we find a regular "player" list element/child, we don't need to search further (all buddy request slots should be sorted in front)
			if (List.GetChild(_buddyRequestSlotCounter).GetComponent<SidebarBuddyRequestSlot>())
			{
				PrefabPool.Instance.ReleaseToPool(SIDEBARBUDDYREQUESTSLOT_PREFABKEY, List.GetChild(_buddyRequestSlotCounter).gameObject);
			}
			else
			{
				break;
			}
		}
	}

	IEnumerator UpdateContent(ScoreModel.ScoreType aScoreType, IList<IQ.Player> aPlayers, bool aDoGradualUpdate = true, int aSkippedRanks = 0)
	{
		bool _buddySlotsChecked = false;
		for (int i=0; i<List.childCount; i++)
		{
			// Leading buddy request slots stay active; once the first other child is found, it and
			// every later child are hidden.
			if (_buddySlotsChecked || List.GetChild(i).GetComponent<SidebarBuddyRequestSlot>() == null)
			{
				_buddySlotsChecked = true;
				List.GetChild(i).gameObject.SetActive(false);
			}
		}

		int _maxSlotsInList = 50;
		int _slotBatchSize = 5;
		int _slotBatchCounter = 0;
		int _framesToSkipBetweenBatches = 2;

		int _ownChildIndex = 0;
		// At most 50 entries are shown; extra players are ignored.
		for (int i=0; i<Mathf.Min(aPlayers.Count, _maxSlotsInList); i++)
		{
			SidebarPlayerSlot _playerSlot;
			// Slots are cached per player object, so the same player keeps its slot across
			// refreshes. Players that drop out keep their cached slot inactive and are never
			// released.
			if (!_playerPrefabs.TryGetValue(aPlayers[i], out _playerSlot))
			{
				GameObject _playerGO = PrefabPool.Instance.GetFromPoolAndParent(SIDEBARPLAYERSLOT_PREFABKEY, List.gameObject);
				_playerSlot = _playerGO.GetComponent<SidebarPlayerSlot>();

				_playerPrefabs.Add(aPlayers[i], _playerSlot);
			}

			// Check if this player is myself
			if (aPlayers[i] == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser())
				_ownChildIndex = i;

			// Ranks are 1-based and offset by any ranks skipped before this page. Example: index 0
			// with 10 skipped shows rank 11.
			int _rank = i+1;
			_rank += aSkippedRanks;
				
			_playerSlot.gameObject.SetActive(true);
			_playerSlot.name = "Position " + (_rank) + " (" + aPlayers[i].firstName + ")";
			// Player slots are placed after the buddy request slots, so ConfigureBuddyRequestSlots
			// must have set the counter before this runs.
			_playerSlot.transform.SetSiblingIndex(i + _buddyRequestSlotCounter);

			// Table view shows no rank, so 0 is passed.
			if (aScoreType == ScoreModel.ScoreType.TABLE)
				_playerSlot.Init(0, aPlayers[i]);
			else
				_playerSlot.Init(_rank, aPlayers[i]);

			if (!aDoGradualUpdate)
				continue;


			_slotBatchCounter++;
			if (_slotBatchCounter >= _slotBatchSize)
			{
				_slotBatchCounter = 0;
				// The loop is inclusive, so each batch of five slots waits three frames, not two.
				for (int j=0; j<=_framesToSkipBetweenBatches; j++)
					yield return null;
			}
		}


		// Move so that own player is visible
		// Somehow Unity was not updating the position before the check 
		if (_ownChildIndex > 2)
		{
			// The canvas layout is forced so the list position is current before it is moved.
			Canvas.ForceUpdateCanvases();
			Vector3 _targetPosition = List.transform.localPosition;
			// Scrolls so the own entry sits as the third visible slot, assuming 225 units per slot
			// plus an 85 offset. Example: own index 7 gives (7-2)*225+85 = 1210.
			_targetPosition.y = Mathf.Max(0, ((_ownChildIndex-2)*225)+85);
			// Caps the scroll at the full child count, which includes inactive and buddy request
			// children, so the cap can exceed the visible content.
			_targetPosition.y = Mathf.Min(_targetPosition.y, (List.childCount * 225)+85);
			List.transform.localPosition = _targetPosition;
		}
		else
		{
			List.transform.localPosition = Vector3.zero + new Vector3(0, 85, 0);
		}

		// Fix the content position (velocity was still > 0 when reaching the end of the contents)
		ScrollList.velocity = Vector2.zero;
	}

	public void Init()
	{
		SELRANEX.Debug.Log("SidebarScrollList::Init");
		List.sizeDelta = new Vector2(SidebarUIController.SidebarWidth-6, 20);

		// Create the pools (may already exist due to having multiple instances of this script)
		if (!PrefabPool.Instance.DoesPoolExist(SIDEBARPLAYERSLOT_PREFABKEY))
			PrefabPool.Instance.CreatePool(SIDEBARPLAYERSLOT_PREFABKEY, PlayerSlotPrefab, 150);

		// So it is possible to enable different Sidebar types
		// This way, if "Show World Leaderboard" was called first (above pools/prefabs would have been init'ed)
		// the Network Leaderboard doesn't break since the Buddy Request prefab does not exist
		if (!PrefabPool.Instance.DoesPoolExist(SIDEBARBUDDYREQUESTSLOT_PREFABKEY))
			PrefabPool.Instance.CreatePool(SIDEBARBUDDYREQUESTSLOT_PREFABKEY, BuddyRequestSlotPrefab, _maxBuddyRequestsInList);

	}
}
