/*
 * Drives one row of the buddy list: avatar, flag, ranked name, wealth and the action buttons for
 * one player. Init binds the player, subscribes to gift model changes and configures the buttons.
 * ConfigureAskToGameButton derives the invite/join state from the player and game models, and
 * InteractionButtonClicked acts on that state and then recomputes it. SendCash starts a gift and
 * waits for two independent events, the send result and the recipients update, using three flags
 * so that either arrival order ends in the same button update. OnDestroy removes every
 * subscription the row may have made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IQ;
using IQ.JSON;
using SELRANEX;

public class BuddyListSlot : MonoBehaviour {
	/// <summary>
	/// Action and label of InteractionButton. It is set by ConfigureAskToGameButton and by the
	/// TABLEINVITE click, and read by InteractionButtonClicked.
	/// </summary>
	private enum _buttonFunctions {
		NONE = 0,
		TABLEJOIN = 1,
		TABLEINVITE = 2,
		TABLEWAIT = 3,
		TABLESAME = 4,
		TABLELOBBY = 5,
		TABLEPRIVATE = 6,
		OFFLINE = 7
	}

	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("References")]
	public Sprite DefaultAvatar;
	public Sprite DefaultFlag;
	public Sprite DefaultFrame;

	[Header("UI Elements")]
	public Text NameField;
	public Text WealthField;
	public Image Avatar;
	public Image Flag;
	public Image Frame;
	public RectTransform VisualContent;
	public Button RemoveBuddyButton;
	public Button InteractionButton;
	public Button SendCashButton;

	[Header("Frame References")]
	public Sprite Rank1Frame;
	public Sprite Rank2Frame;
	public Sprite Rank3Frame;
	public Sprite RankOtherFrame;

	private IQ.Player _player;
	private int _lastKnownRank = 0;
	/// <summary>
	/// Cache for ConfigureWealth; the wealth text is only rewritten when Score differs from it.
	/// </summary>
	private long _lastKnownWealth = 0;
	private _buttonFunctions _buttonFunction;
	/// <summary>
	/// True from a SendCash click until the send fails or both the success event and the recipients
	/// update have arrived; repeat sends are ignored meanwhile.
	/// </summary>
	private bool _sendGiftInProgress;
	/// <summary>
	/// Set when success arrives before the recipients update, so HandleGiftModelChangedEvent
	/// finishes the send.
	/// </summary>
	private bool _sendGiftSuccessful;
	/// <summary>
	/// Set when the recipients update arrives before success, so HandleSendGiftSuccessEvent
	/// finishes the send.
	/// </summary>
	private bool _sendGiftRecipientsUpdated;

	private void Start() {
	}

	private void Update() {
	}

	public void OpenBuddyProfile() {
		// send analytics event
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() { { this.AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.OpenPlayerProfileClicked.ToString() } });

		// WebGL opens the full profile dialog. Other devices open the fortune browser with this
		// player if it is closed, and otherwise show the mini profile.
		if (MasterUIController.Device == MasterUIController.Devices.WEBGL) {
			PlayerProfileDialog.SetPlayer(this._player);
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.PlayerProfile);
		}
		else {
			if (FortuneBrowserUIController.FortuneBrowserOpenState == FortuneBrowserUIController.FortuneBrowserOpenStates.CLOSED) {
				UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, this._player);
			}
			else {
				UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent(true, this._player);
			}
		}
	}

	public void RemoveBuddy() {
		PokerIQLogic.Instance.CommonController.RemoveBuddy(_player.id);
		RemoveBuddyButton.gameObject.SetActive(false);
	}

	public void InteractionButtonClicked() {
		switch (this._buttonFunction) {
			case _buttonFunctions.TABLEINVITE:
				// send analytics event
				SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() { { this.AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.InviteToGameClicked.ToString() } });

				PokerIQLogic.Instance.CommonController.InviteUserToPlay(_player.id);
				// Set locally, but ConfigureAskToGameButton at the end recomputes the state from
				// IsGameInvited and may replace it.
				_buttonFunction = _buttonFunctions.TABLEWAIT;
				break;
			case _buttonFunctions.TABLEWAIT:
				// Do Nothing
				break;
			case _buttonFunctions.TABLEJOIN:
				// send analytics event
				SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() { { this.AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.JoinGameClicked.ToString() } });

				// Playing at a table (not spectating) means leaving it first, so a confirmation
				// dialog is shown with the target user id.
				if ((StateEngine.CurrentState == StateEngine.GAME) && !PokerIQLogic.Instance.GameModel.IsSpectating) {
					ConfirmLeaveActiveGameParameters confirmLeaveParams = new ConfirmLeaveActiveGameParameters(_player.id);
					DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmLeaveActiveGame, confirmLeaveParams);
				}
				else {
					// Otherwise the game scene is loaded and GotoGameWithUser is called with the
					// user id and Location.None; afterwards the button is recomputed.
					LoadingUIController.Instance.LoadSceneAndThen<int, Location>(SceneDefinitions.GAME, typeof(GameUIController), PokerIQLogic.Instance.GameController.GotoGameWithUser, _player.id, Location.None, () => {
						ConfigureAskToGameButton();
					}
					);
				}
				break;
			case _buttonFunctions.TABLESAME:
				// Do Nothing
				break;
			case _buttonFunctions.TABLELOBBY:
				// Do Nothing
				break;
			case _buttonFunctions.OFFLINE:
				// Do Nothing
				break;
		}
		// Every click, including the do-nothing states, ends with a fresh state taken from the
		// models.
		ConfigureAskToGameButton();
	}

	public void SendCash() {
		// Repeated clicks during a send return here, which also keeps the handlers below from
		// being added twice.
		if (_sendGiftInProgress) {
			// Do nothing, send gift in progress.
			return;
		}

		// send analytics event
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() { { this.AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.SendGiftClicked.ToString() } });

		SendCashButton.GetComponentInChildren<Text>().text = "PLEASE WAIT";
		SendCashButton.interactable = false;

		_sendGiftInProgress = true;
		// Handlers are added per send. Each removes both once it applies to this player, and
		// OnDestroy removes them if neither did.
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent += this.HandleSendGiftSuccessEvent;
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent += this.HandleSendGiftFailedEvent;

		// The gift is the bundle registered under GIFT_DOLLAR_S, and its id is passed separately
		// as well.
		var _bundle = PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.GIFT_DOLLAR_S));
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGift(_player.id, _bundle, _bundle.id);
	}

	public void Init(int aRank, IQ.Player aPlayer) {
		// Avatar and flag are reloaded only when the row is bound to a different player, so a
		// reused row for the same player skips the picture load.
		if (aPlayer != this._player) {
			this._player = aPlayer;

			// Photo
			ProfilePictureCache.Instance.TrickleLoadProfilePictureToImage(aPlayer, this.Avatar, null, false);

			// Flag
			if (!string.IsNullOrEmpty(aPlayer.countryid)) {
				Flag.sprite = FlagSpriteReference.GetSprite(aPlayer.countryid);
			}
		}

		// Name
		this.NameField.text = string.Empty;
		// A rank of 0 or less gives the bare name; rank 3 gives "3. " followed by the upper-cased
		// first name.
		if (aRank > 0) {
			this.NameField.text = aRank.ToString() + ". ";
		}
		this.NameField.text += aPlayer.firstName.ToUpper();

		// Bail out here if this is the player Element
		if (_player.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id && PokerIQLogic.Instance.GameModel.OwnPlayer != null && !PokerIQLogic.Instance.GameModel.IsSpectating) {
			// The own user seated at a table as a player stops here, with buttons, wealth and the
			// gift subscription left as they were.
			return;
		}

		// Removing before adding leaves a single subscription when the same row is initialised
		// again.
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= this.HandleGiftModelChangedEvent;
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent += this.HandleGiftModelChangedEvent;

		// Buttons
		this.ConfigureButtons();

		// Wealth
		this.ConfigureWealth();
	}

	public void OnDestroy() {
		// The controllers' events would otherwise keep calling handlers on this destroyed row.
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent -= this.HandleSendGiftSuccessEvent;
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent -= this.HandleSendGiftFailedEvent;
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= this.HandleGiftModelChangedEvent;
	}

	private void ConfigureButtons() {
		// The own user's row gets no buttons. SendCashButton is hidden for every row here, and
		// ConfigureSendGiftButton sets only its label and interactability.
		bool _noButtons = (_player.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);
		RemoveBuddyButton.gameObject.SetActive(!_noButtons);
		InteractionButton.gameObject.SetActive(!_noButtons);
		SendCashButton.gameObject.SetActive(false);

		if (_noButtons) {
			return;
		}

		ConfigureRemoveBuddyButton();
		ConfigureAskToGameButton();
		ConfigureSendGiftButton();
	}

	private void ConfigureRemoveBuddyButton() {
		// Show the remove from friends list one if we have friended the gifted player (iqfriends) or have a game friend but it is not a part of iqfriends.
		bool _isIQFriend = PokerIQLogic.Instance.IQFront.playersModel.IsIQFriend(_player.id);
		bool _isGameFriend = PokerIQLogic.Instance.IQFront.playersModel.IsGameFriend(_player.id);
		// Shown only for a game friend who is not an IQ friend.
		RemoveBuddyButton.gameObject.SetActive(!_isIQFriend && _isGameFriend);
	}

	private void ConfigureSendGiftButton() {
		bool _isPlayerInRecipientsList = false;
		// A null list counts as not found, so the button reads CASH SENT and is disabled.
		if (PokerIQLogic.Instance.IQFront.giftModel.giftRecipients != null) {
			for (int i = 0; i < PokerIQLogic.Instance.IQFront.giftModel.giftRecipients.Count; i++) {
				if (this._player.id == PokerIQLogic.Instance.IQFront.giftModel.giftRecipients[i]) {
					_isPlayerInRecipientsList = true;
					break;
				}
			}
		}

		if (_isPlayerInRecipientsList) {
			SendCashButton.GetComponentInChildren<Text>().text = "SEND CASH";
		}
		else {
			// The gift was sent before, that is why we cannot find the player in the recipients list.
			SendCashButton.GetComponentInChildren<Text>().text = "CASH SENT";
		}

		SendCashButton.interactable = _isPlayerInRecipientsList;
	}

	private void ConfigureAskToGameButton() {
		// The rules below run in order and a later match overwrites an earlier one, so the last
		// matching rule wins. Example: a friend online at table 42 that is also the current GameID
		// first gets TABLEPRIVATE, TABLEJOIN or TABLEINVITE, then TABLESAME, unless an invite is
		// pending, which gives TABLEWAIT. If no rule matches, the previous state is kept, and NONE
		// leaves the label unchanged.
		if (!PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id)
				&& !PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id)) {
			// An offline buddy can still be invited when the player is in a game on a public table
			// or one they created; otherwise the row reads OFFLINE.
			if (StateEngine.CurrentState == StateEngine.GAME
					&& (PokerIQLogic.Instance.GameModel.TablePrivacyLevel == TablePrivacyLevel.Public
						|| (PokerIQLogic.Instance.GameModel.TablePrivacyLevel != TablePrivacyLevel.Public && PokerIQLogic.Instance.GameModel.TableCreatorID == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id))) {
				_buttonFunction = _buttonFunctions.TABLEINVITE;
			}
			else {
				_buttonFunction = _buttonFunctions.OFFLINE;
			}
		}
		if (!PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id)
				&& PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id)) {
			_buttonFunction = _buttonFunctions.TABLEWAIT;
		}
		if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id)
				&& PokerIQLogic.Instance.PlayerModel.FriendTable(_player.id) > 0) {
			// A private friend table cannot be joined. If the player is in a game whose privacy
			// level is at least the friend's, they invite when allowed at this table and join
			// otherwise. Outside a game they join.
			if (PokerIQLogic.Instance.PlayerModel.FriendTablePrivacyLevel(_player.id) == TablePrivacyLevel.Private) {
				_buttonFunction = _buttonFunctions.TABLEPRIVATE;
			}
			else if (StateEngine.CurrentState == StateEngine.GAME
					&& PokerIQLogic.Instance.PlayerModel.FriendTablePrivacyLevel(_player.id) <= PokerIQLogic.Instance.GameModel.TablePrivacyLevel) {
				if (PokerIQLogic.Instance.GameModel.TablePrivacyLevel == TablePrivacyLevel.Public
						|| (PokerIQLogic.Instance.GameModel.TablePrivacyLevel != TablePrivacyLevel.Public && PokerIQLogic.Instance.GameModel.TableCreatorID == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)) {
					_buttonFunction = _buttonFunctions.TABLEINVITE;
				}
				else {
					_buttonFunction = _buttonFunctions.TABLEJOIN;
				}
			}
			else {
				_buttonFunction = _buttonFunctions.TABLEJOIN;
			}
		}
		if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id)
				&& PokerIQLogic.Instance.PlayerModel.FriendTable(_player.id) == PokerIQLogic.Instance.GameModel.GameID) {
			_buttonFunction = _buttonFunctions.TABLESAME;
		}
		// Online but at no table (table 0) and not invited: invite when allowed, otherwise IN
		// LOBBY.
		if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id)
				&& PokerIQLogic.Instance.PlayerModel.FriendTable(_player.id) == 0
				&& !PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id)) {
			if (StateEngine.CurrentState == StateEngine.GAME
					&& (PokerIQLogic.Instance.GameModel.TablePrivacyLevel == TablePrivacyLevel.Public
						|| (PokerIQLogic.Instance.GameModel.TablePrivacyLevel != TablePrivacyLevel.Public && PokerIQLogic.Instance.GameModel.TableCreatorID == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id))) {
				_buttonFunction = _buttonFunctions.TABLEINVITE;
			}
			else {
				_buttonFunction = _buttonFunctions.TABLELOBBY;
			}
		}
		// For an online friend, a pending invite overrides every earlier rule.
		if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id)
				&& PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id)) {
			_buttonFunction = _buttonFunctions.TABLEWAIT;
		}

		switch (_buttonFunction) {
			case _buttonFunctions.TABLEINVITE:
				InteractionButton.GetComponentInChildren<Text>().text = "ASK TO GAME";
				InteractionButton.interactable = true;
				break;
			case _buttonFunctions.TABLEWAIT:
				InteractionButton.GetComponentInChildren<Text>().text = "INVITE SENT";
				InteractionButton.interactable = false;
				break;
			case _buttonFunctions.TABLEPRIVATE:
				InteractionButton.GetComponentInChildren<Text>().text = "PRIVATE TABLE";
				InteractionButton.interactable = false;
				break;
			case _buttonFunctions.TABLEJOIN:
				InteractionButton.GetComponentInChildren<Text>().text = "JOIN TABLE";
				InteractionButton.interactable = true;
				break;
			case _buttonFunctions.TABLESAME:
				InteractionButton.GetComponentInChildren<Text>().text = "SAME TABLE";
				InteractionButton.interactable = false;
				break;
			case _buttonFunctions.TABLELOBBY:
				InteractionButton.GetComponentInChildren<Text>().text = "IN LOBBY";
				InteractionButton.interactable = false;
				break;
			case _buttonFunctions.OFFLINE:
				InteractionButton.GetComponentInChildren<Text>().text = "OFFLINE";
				InteractionButton.interactable = false;
				break;
		}
	}

	private void ConfigureWealth() {
		// A Score of 0 equals the initial cache, so a zero score leaves the wealth text unchanged
		// on the first Init.
		if (this._lastKnownWealth != this._player.Score) {
			this._lastKnownWealth = this._player.Score;
			WealthField.text = PokerMisc.FormatChipAmountWithDollarSign(_player.Score).ToString();
		}
	}

	private void HandleSendGiftSuccessEvent(IQSendGiftResponse aResponse) {
		SELRANEX.Debug.LogFormat("BuddyListSlot::HandleSendGiftSuccessEvent: Send Gift succeeded", SELRANEX.Debug.cat.IQ);
		bool _doesIdMatch = false;
		// This handler receives every gift success while subscribed, so it acts only when this
		// player is among the recipient ids and otherwise stays subscribed.
		for (int i = 0; i < aResponse.user_ids.Length; i++) {
			if (this._player.id == aResponse.user_ids[i]) {
				SELRANEX.Debug.LogFormat("BuddyListSlot::HandleSendGiftSuccessEvent: Match found for user ID {0}!", SELRANEX.Debug.cat.IQ, this._player.id);
				_doesIdMatch = true;
				break;
			}
		}

		if (!_doesIdMatch) {
			SELRANEX.Debug.LogFormat("BuddyListSlot::HandleSendGiftSuccessEvent: No match found for user ID {0}.", SELRANEX.Debug.cat.IQ, this._player.id);
			return;
		}

		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent -= this.HandleSendGiftSuccessEvent;
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent -= this.HandleSendGiftFailedEvent;

		// Only change the button if the model is already updated with the correct recipients.
		if (_sendGiftRecipientsUpdated) {
			// The recipients update already arrived, so the send finishes here; otherwise success
			// is recorded for HandleGiftModelChangedEvent to finish.
			_sendGiftInProgress = false;
			_sendGiftRecipientsUpdated = false;
			ConfigureSendGiftButton();
		}
		else {
			_sendGiftSuccessful = true;
		}
	}

	private void HandleSendGiftFailedEvent() {
		SELRANEX.Debug.LogFormat("BuddyListSlot::HandleSendGiftFailedEvent: Send Gift failed.", SELRANEX.Debug.cat.IQ);
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent -= this.HandleSendGiftSuccessEvent;
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent -= this.HandleSendGiftFailedEvent;

		// All three flags are cleared so that the next SendCash passes its guard.
		_sendGiftInProgress = false;
		_sendGiftSuccessful = false;
		_sendGiftRecipientsUpdated = false;
	}

	private void HandleGiftModelChangedEvent(GiftModel.KeyType aKeyType) {
		// Only update buttons if gift recipients has changed.
		if (aKeyType != GiftModel.KeyType.GiftRecipients) {
			return;
		}

		// The logged in user is not friends with the player so he will not be able to receive a gift.
		// No need to update the UI.
		if (!PokerIQLogic.Instance.IQFront.playersModel.IsFriend(this._player.id)) {
			// Rows for players who are not friends return here, so recipient updates never touch
			// their flags or button.
			return;
		}

		if (_sendGiftInProgress) {
			SELRANEX.Debug.LogFormat("BuddyListSlot::HandleGiftModelChangedEvent: Updated Gift Recipients list received.", SELRANEX.Debug.cat.IQ);
		}

		// Only change the button if the send was successful.
		if (_sendGiftSuccessful || !_sendGiftInProgress) {
			if (_sendGiftInProgress) {
				SELRANEX.Debug.LogFormat("BuddyListSlot::HandleGiftModelChangedEvent: Gift Send has already succeeded, updating UI.", SELRANEX.Debug.cat.IQ);
			}
			// Reached either with no send in progress (a plain refresh) or after success has
			// already arrived. Example: success first sets _sendGiftSuccessful, and this update
			// then clears both flags and reconfigures.
			_sendGiftSuccessful = false;
			_sendGiftInProgress = false;
			ConfigureSendGiftButton();
		}
		else {
			// We wait until successful send is reported before changing the button.
			if (_sendGiftInProgress) {
				SELRANEX.Debug.LogFormat("BuddyListSlot::HandleGiftModelChangedEvent: Gift Send has not yet succeeded or failed, waiting for update.", SELRANEX.Debug.cat.IQ);
			}
			// Success has not arrived yet, so the flag hands the final button update to
			// HandleSendGiftSuccessEvent.
			_sendGiftRecipientsUpdated = true;
		}
	}
}
