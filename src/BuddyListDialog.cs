/*
 * Shows the player's buddies as ranked rows and lets the player invite them to the current table.
 * Init collects buddies by descending score, drops rows for players no longer in that set, and
 * starts UpdateContent. UpdateContent fills pooled BuddyListSlot rows a few per frame and then
 * sets up the ask-all button. _playerPrefabs is shared by all of these: it maps each shown player
 * to a row, so rows are reused across Init calls and AskAllToGameClicked can reach every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using IQ;
using IQ.JSON;

public class BuddyListDialog : AbstractPokerDialog
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	public GameObject InformationText;
	public GameObject PlayerSlotPrefab;
	public RectTransform List;
	public Button AskAllToGameButton;

	/// <summary>
	/// Pool key shared by Init, which creates the pool, and UpdateContent, which takes rows from
	/// it.
	/// </summary>
	private const string BUDDYLISTPLAYERSLOT_PREFABKEY = "buddylistplayerslotprefab";

	private IEnumerator _populateCoroutine;

	/// <summary>
	/// Maps each player to their row, so a player keeps the same row between refreshes; Init
	/// deactivates and removes entries for players who are gone.
	/// </summary>
	private Dictionary<IQ.Player, BuddyListSlot> _playerPrefabs = new Dictionary<IQ.Player, BuddyListSlot>();

	public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.BuddyList; } }

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void AskAllToGameClicked()
	{
		// send analytics event
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() { { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.InviteAllToGameClicked.ToString() } });

		// On a non-public table the player did not create, nothing is sent and the button is not
		// reconfigured.
		if (StateEngine.CurrentState == StateEngine.GAME && PokerIQLogic.Instance.GameModel.TablePrivacyLevel > TablePrivacyLevel.Public && PokerIQLogic.Instance.GameModel.TableCreatorID != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
		{
			return;
		}

		foreach (KeyValuePair<IQ.Player, BuddyListSlot> item in _playerPrefabs)
		{
			if (!PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(item.Key.id))
			{
				PokerIQLogic.Instance.CommonController.InviteUserToPlay(item.Key.id);

				// Each newly invited row is relabelled directly here rather than through its own
				// state logic.
				item.Value.InteractionButton.GetComponentInChildren<Text>().text = "INVITE SENT";
				item.Value.InteractionButton.interactable = false;
			}
		}

		// The button is recomputed from IsGameInvited, so its label depends on whether the model
		// already counts these invites.
		ConfigureAskAllToGameButton();
	}

	private void ConfigureAskAllToGameButton()
	{
		// The button starts disabled. It is enabled only in a game on a public table or one the
		// player created, and only while at least one row is not yet invited.
		AskAllToGameButton.GetComponentInChildren<Text>().text = "ASK ALL TO GAME";
		AskAllToGameButton.interactable = false;

		if (StateEngine.CurrentState == StateEngine.GAME)
		{
			if (PokerIQLogic.Instance.GameModel.TablePrivacyLevel == TablePrivacyLevel.Public || (PokerIQLogic.Instance.GameModel.TablePrivacyLevel != TablePrivacyLevel.Public && PokerIQLogic.Instance.GameModel.TableCreatorID == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id))
			{
				foreach (KeyValuePair<IQ.Player, BuddyListSlot> item in _playerPrefabs)
				{
					if (!PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(item.Key.id))
					{
						AskAllToGameButton.interactable = true;
						break;
					}
				}

				if (!AskAllToGameButton.IsInteractable())
				{
					AskAllToGameButton.GetComponentInChildren<Text>().text = "INVITES SENT";
				}
			}
		}
	}

	private IEnumerator UpdateContent(IList<IQ.Player> aPlayers, bool aDoGradualUpdate = true)
	{
		// At most 50 rows are filled, and after every 5 rows the loop yields 3 frames because the
		// skip loop runs 0 to 2 inclusive. With 12 players: rows 1-5, 3 frames, rows 6-10, 3
		// frames, rows 11-12, then the button is configured.
		int _maxSlotsInList = 50;
		int _slotBatchSize = 5;
		int _slotBatchCounter = 0;
		int _framesToSkipBetweenBatches = 2;

		for (int i = 0; i < Mathf.Min(aPlayers.Count, _maxSlotsInList); i++)
		{
			BuddyListSlot _playerSlot;

			if (!_playerPrefabs.TryGetValue(aPlayers[i], out _playerSlot))
			{
				GameObject _playerGO = PrefabPool.Instance.GetFromPoolAndParent(BUDDYLISTPLAYERSLOT_PREFABKEY, List.gameObject);
				_playerSlot = _playerGO.GetComponent<BuddyListSlot>();

				_playerPrefabs.Add(aPlayers[i], _playerSlot);
			}

			_playerSlot.gameObject.SetActive(true);
			_playerSlot.gameObject.name = "Position " + (i + 1) + " (" + aPlayers[i].firstName + ")";
			// Keeps the row order in the layout equal to the score order of aPlayers.
			_playerSlot.transform.SetSiblingIndex(i);

			_playerSlot.Init(i + 1, aPlayers[i]);

			if (!aDoGradualUpdate) continue;

			_slotBatchCounter++;

			if (_slotBatchCounter >= _slotBatchSize)
			{
				_slotBatchCounter = 0;

				for (int _skip = 0; _skip <= _framesToSkipBetweenBatches; _skip++)
				{
					yield return null;
				}
			}
		}

		ConfigureAskAllToGameButton();
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
		AskAllToGameButton.interactable = false;

		if (!PrefabPool.Instance.DoesPoolExist(BUDDYLISTPLAYERSLOT_PREFABKEY))
		{
			PrefabPool.Instance.CreatePool(BUDDYLISTPLAYERSLOT_PREFABKEY, PlayerSlotPrefab, 150);
		}

		List<IQ.Player> _players = new List<IQ.Player>();

		// Buddies that GetPlayer cannot resolve are skipped, so ranks count only resolved players.
		foreach (IQUserResponse buddy in PokerIQLogic.Instance.IQFront.playersModel.Buddies.OrderByDescending(k => k.score))
		{
			IQ.Player _player = PokerIQLogic.Instance.IQFront.playersModel.GetPlayer(buddy.id, false);
			if (_player != null)
			{
				_players.Add(_player);
			}
		}

		foreach (IQ.Player _stale in _playerPrefabs.Keys.Where(p => !_players.Contains(p)).ToList())
		{
			_playerPrefabs[_stale].gameObject.SetActive(false);
			_playerPrefabs.Remove(_stale);
		}

		_populateCoroutine = UpdateContent(_players, true);
		StartCoroutine(_populateCoroutine);

		// Driven by the raw buddy count, not by the resolved list.
		InformationText.SetActive(PokerIQLogic.Instance.IQFront.playersModel.Buddies.Count == 0);
	}
}
