/*
 * Drives two buttons shown beside another player: the left one for buddy and table actions, the
 * right one for sending a cash gift. Init stores the player, lays out both buttons and subscribes
 * to gift-model and buddy-list events. ConfigureInteractionButtons picks a function for each side
 * from friend, online, table and invite state, and ConfigureInteractionButton applies that
 * function's sprite, label, color and shadow. ButtonClicked acts on the function last picked for
 * the clicked side. A gift send waits for both the success event and a gift-recipients update, in
 * either order, tracked by three flags, before the right button is redrawn.
 */
using IQ;
using IQ.JSON;
using SELRANEX;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Debug = SELRANEX.Debug;

public class PlayerInteractionButtons : MonoBehaviour
{
	/// <summary>
	/// Functions a button can show. NONE hides the button. PLEASEWAIT is sticky:
	/// ConfigureInteractionButtons does not reset it, so a handler must set the side to NONE before
	/// redrawing to clear it.
	/// </summary>
	private enum _buttonFunctions
	{
		NONE,
		FRIENDADD,
		FRIENDWAIT,
		TABLEJOIN,
		TABLEINVITE,
		TABLEWAIT,
		TABLESAME,
		TABLELOBBY,
		GIFTSEND,
		PLEASEWAIT,
		GIFTSENT,
		TABLEPRIVATE,
		OFFLINE
	}

	/// <summary>
	/// Used as the key of every UIEvent analytics dictionary this class sends; the value is the
	/// clicked action's ID.
	/// </summary>
	[HeaderAttribute("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	/// <summary>
	/// Each Sprite/Color32/bool trio is applied by ConfigureInteractionButton to the button image,
	/// the label color and the shadow's enabled flag for one function.
	/// </summary>
	[HeaderAttribute("Add Buddy")]
	public Sprite SpriteBuddyAdd;
	
	public Color32 ColorBuddyAdd;
	
	public bool ShadowBuddyAdd;
	
	[HeaderAttribute("Buddy Request Sent")]
	public Sprite SpriteBuddyWait;
	
	public Color32 ColorBuddyWait;
	
	public bool ShadowBuddyWait;
	
	[HeaderAttribute("Join Table")]
	public Sprite SpriteTableJoin;
	
	public Color32 ColorTableJoin;
	
	public bool ShadowTableJoin;
	
	[HeaderAttribute("Invite to Table")]
	public Sprite SpriteTableInvite;
	
	public Color32 ColorTableInvite;
	
	public bool ShadowTableInvite;
	
	[HeaderAttribute("Invite Sent")]
	public Sprite SpriteTableWait;
	
	public Color32 ColorTableWait;
	
	public bool ShadowTableWait;
	
	[HeaderAttribute("Same Table")]
	public Sprite SpriteTableSame;
	
	public Color32 ColorTableSame;
	
	public bool ShadowTableSame;
	
	/// <summary>
	/// This trio is shared by TABLELOBBY, TABLEPRIVATE and OFFLINE.
	/// </summary>
	[HeaderAttribute("In Lobby")]
	public Sprite SpriteTableLobby;
	
	public Color32 ColorTableLobby;
	
	public bool ShadowTableLobby;
	
	[HeaderAttribute("Send Gift")]
	public Sprite SpriteGiftSend;
	
	public Color32 ColorGiftSend;
	
	public bool ShadowGiftSend;
	
	/// <summary>
	/// Shared by GIFTSENT and PLEASEWAIT.
	/// </summary>
	[HeaderAttribute("Generic Grey")]
	public Sprite SpriteGenericGrey;
	
	public Color32 ColorGenericGrey;
	
	public bool ShadowGenericGrey;

	/// <summary>
	/// The left button carries buddy and table functions and the right button carries gift
	/// functions; each needs its image, label and shadow assigned, since ConfigureInteractionButton
	/// writes to all of them.
	/// </summary>
	[HeaderAttribute("UI Elements")]
	public Button ButtonLeft;
	public Image ButtonLeftImage;
	public Text ButtonLeftLabel;
	public Shadow ButtonLeftShadow;
	public Button ButtonRight;
	public Image ButtonRightImage;
	public Text ButtonRightLabel;
	public Shadow ButtonRightShadow;

	/// <summary>
	/// The function each side currently shows; ButtonClicked reads these to decide what a click
	/// does.
	/// </summary>
	private _buttonFunctions _buttonLeftFunction;
	private _buttonFunctions _buttonRightFunction;
	/// <summary>
	/// Set by Init; most methods dereference it, so Init must run before clicks or model events
	/// arrive.
	/// </summary>
	private IQ.Player _player;
	/// <summary>
	/// True from the gift click until the send completes (success plus recipients update) or fails.
	/// </summary>
	private bool _sendGiftInProgress;
	/// <summary>
	/// Records that the gift-recipients update arrived before the success event.
	/// </summary>
	private bool _sendGiftRecipientsUpdated;
	/// <summary>
	/// Records that the success event arrived before the gift-recipients update.
	/// </summary>
	private bool _sendGiftSuccessful;

	/// <summary>
	/// An index above zero means the right button, and any other value means the left. Only
	/// FRIENDADD, GIFTSEND, TABLEINVITE and TABLEJOIN do anything; clicks on the other functions
	/// are ignored.
	/// </summary>
	public void ButtonClicked(int aButtonIndex)
	{
		_buttonFunctions buttonFunction = ((aButtonIndex > 0) ? _buttonRightFunction : _buttonLeftFunction);
		if (buttonFunction == _buttonFunctions.FRIENDADD)
		{
			SELRANEXAnalytics.SendEventAll("UIEvent", new global::System.Collections.Generic.Dictionary<string, object>
			{
				{
					AnalyticsLocation.ToString(),
					UIAnalyticsConfig.UIActionIDs.AddFriendClicked.ToString()
				}
			});
			// An incoming request from this player turns the click into an accept. The left button
			// shows PLEASE WAIT until HandleBuddiesUpdatedEvent redraws.
			if (PokerIQLogic.Instance.IQFront.playersModel.GetBuddyRequestByID(_player.id) != null)
			{
				// Unsubscribing first keeps this from stacking a second handler on top of the one
				// added in Init.
				PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent -= HandleBuddiesUpdatedEvent;
				PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent += HandleBuddiesUpdatedEvent;
				ConfigureInteractionButtons(aPleaseWaitLeft: true, aPleaseWaitRight: false);
				PokerIQLogic.Instance.CommonController.BuddyRequestAccept(_player.id);
			}
			else
			{
				// With no incoming request, a new request is sent and the buttons are redrawn from
				// the model straight away.
				PokerIQLogic.Instance.CommonController.DoBuddyRequest(_player.id);
				ConfigureInteractionButtons();
			}
		}
		else if (buttonFunction == _buttonFunctions.GIFTSEND)
		{
			SELRANEXAnalytics.SendEventAll("UIEvent", new global::System.Collections.Generic.Dictionary<string, object>
			{
				{
					AnalyticsLocation.ToString(),
					UIAnalyticsConfig.UIActionIDs.SendGiftClicked.ToString()
				}
			});
			// Set before sending so that a gift-model change arriving during the send is held back
			// instead of redrawing.
			_sendGiftInProgress = true;
			PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent += HandleSendGiftSuccessEvent;
			PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent += HandleSendGiftFailedEvent;
			// The gift is the bundle found under the GIFT_DOLLAR_S key; its id is passed alongside
			// the bundle.
			Bundle bundle = PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.GIFT_DOLLAR_S));
			PokerIQLogic.Instance.IQFront.sendGiftController.SendGift(_player.id, bundle, bundle.id);
			// Right shows PLEASE WAIT, which persists through other redraws until a gift handler
			// resets it to NONE.
			ConfigureInteractionButtons(aPleaseWaitLeft: false, aPleaseWaitRight: true);
		}
		else if (buttonFunction == _buttonFunctions.TABLEINVITE)
		{
			SELRANEXAnalytics.SendEventAll("UIEvent", new global::System.Collections.Generic.Dictionary<string, object>
			{
				{
					AnalyticsLocation.ToString(),
					UIAnalyticsConfig.UIActionIDs.InviteToGameClicked.ToString()
				}
			});
			PokerIQLogic.Instance.CommonController.InviteUserToPlay(_player.id);
			ConfigureInteractionButtons();
		}
		else if (buttonFunction == _buttonFunctions.TABLEJOIN)
		{
			SELRANEXAnalytics.SendEventAll("UIEvent", new global::System.Collections.Generic.Dictionary<string, object>
			{
				{
					AnalyticsLocation.ToString(),
					UIAnalyticsConfig.UIActionIDs.JoinGameClicked.ToString()
				}
			});
			// A seated player already in a game is asked to confirm leaving it; otherwise the game
			// scene is loaded directly.
			if (StateEngine.CurrentState == StateEngine.GAME && !PokerIQLogic.Instance.GameModel.IsSpectating)
			{
				ConfirmLeaveActiveGameParameters parameters = new ConfirmLeaveActiveGameParameters(_player.id);
				DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmLeaveActiveGame, parameters);
			}
			else
			{
				// After the scene loads, GotoGameWithUser runs with this player's id and
				// Location.None, and the parameterless ConfigureInteractionButtons is supplied as
				// the follow-up callback.
				LoadingUIController.Instance.LoadSceneAndThen<int, Location>(SceneDefinitions.GAME, typeof(GameUIController), PokerIQLogic.Instance.GameController.GotoGameWithUser, _player.id, Location.None, ConfigureInteractionButtons);
			}
		}
	}

	/// <summary>
	/// Plain redraw with no forced PLEASE WAIT; its parameterless signature lets it be passed as a
	/// callback.
	/// </summary>
	private void ConfigureInteractionButtons()
	{
		ConfigureInteractionButtons(false, false);
	}

	public void ConfigureInteractionButtons(bool aPleaseWaitLeft, bool aPleaseWaitRight)
	{
		// Every side except PLEASEWAIT starts from NONE, so a side left unassigned below ends up
		// hidden.
		if (_buttonLeftFunction != _buttonFunctions.PLEASEWAIT)
		{
			_buttonLeftFunction = _buttonFunctions.NONE;
		}
		if (_buttonRightFunction != _buttonFunctions.PLEASEWAIT)
		{
			_buttonRightFunction = _buttonFunctions.NONE;
		}
		// With no player, both sides stay NONE (or PLEASEWAIT) and are hidden or styled by the two
		// calls at the end.
		if (_player != null)
		{
			// The local user's own entry gets no buttons, and the return skips the styling calls.
			if (_player.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
			{
				ButtonLeft.gameObject.SetActive(false);
				ButtonRight.gameObject.SetActive(false);
				return;
			}
			if (aPleaseWaitLeft)
			{
				_buttonLeftFunction = _buttonFunctions.PLEASEWAIT;
			}
			else if (!PokerIQLogic.Instance.IQFront.playersModel.IsFriend(_player.id))
			{
				// Non-friends get ADD BUDDY, or WAITING REPLY once a request has been sent.
				_buttonLeftFunction = ((!PokerIQLogic.Instance.IQFront.playersModel.IsFriendInvited(_player.id)) ? _buttonFunctions.FRIENDADD : _buttonFunctions.FRIENDWAIT);
			}
			else if (PokerIQLogic.Instance.IQFront.playersModel.IsFriend(_player.id))
			{
				// The friend checks below are separate ifs, not else-ifs, so a later match
				// overwrites an earlier one. For example, an online friend at a public table whose
				// id equals GameID first gets TABLEJOIN or TABLEINVITE, then TABLESAME, and ends
				// as TABLEWAIT if a game invite is pending. An online friend whose table value is
				// negative matches none of them and keeps NONE.
				if (!PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id) && !PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id))
				{
					// Inviting is allowed only in the game state, and only at a table with privacy
					// level 0 or one the local user created; this same test recurs below.
					if (StateEngine.CurrentState == StateEngine.GAME && (PokerIQLogic.Instance.GameModel.TablePrivacyLevel == 0 || (PokerIQLogic.Instance.GameModel.TablePrivacyLevel > 0 && PokerIQLogic.Instance.GameModel.TableCreatorID == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)))
					{
						_buttonLeftFunction = _buttonFunctions.TABLEINVITE;
					}
					else
					{
						_buttonLeftFunction = _buttonFunctions.OFFLINE;
					}
				}
				if (!PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id) && PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id))
				{
					_buttonLeftFunction = _buttonFunctions.TABLEWAIT;
				}
				// A table value above zero means the friend is seated somewhere.
				if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id) && PokerIQLogic.Instance.PlayerModel.FriendTable(_player.id) > 0)
				{
					if (PokerIQLogic.Instance.PlayerModel.FriendTablePrivacyLevel(_player.id) == TablePrivacyLevel.Private)
					{
						_buttonLeftFunction = _buttonFunctions.TABLEPRIVATE;
					}
					else if (StateEngine.CurrentState == StateEngine.GAME && PokerIQLogic.Instance.PlayerModel.FriendTablePrivacyLevel(_player.id) <= PokerIQLogic.Instance.GameModel.TablePrivacyLevel && (PokerIQLogic.Instance.GameModel.TablePrivacyLevel == 0 || (PokerIQLogic.Instance.GameModel.TablePrivacyLevel > 0 && PokerIQLogic.Instance.GameModel.TableCreatorID == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)))
					{
						// Inviting an already-seated friend also requires that their table's
						// privacy level not exceed the current table's; otherwise the button
						// offers to join them.
						_buttonLeftFunction = _buttonFunctions.TABLEINVITE;
					}
					else
					{
						_buttonLeftFunction = _buttonFunctions.TABLEJOIN;
					}
				}
				if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id) && PokerIQLogic.Instance.PlayerModel.FriendTable(_player.id) == PokerIQLogic.Instance.GameModel.GameID)
				{
					_buttonLeftFunction = _buttonFunctions.TABLESAME;
				}
				// A table value of 0 means the friend is online but not seated; they can be
				// invited from an eligible table, and otherwise the button shows IN LOBBY.
				if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id) && PokerIQLogic.Instance.PlayerModel.FriendTable(_player.id) == 0 && !PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id))
				{
					if (StateEngine.CurrentState == StateEngine.GAME && (PokerIQLogic.Instance.GameModel.TablePrivacyLevel == 0 || (PokerIQLogic.Instance.GameModel.TablePrivacyLevel > 0 && PokerIQLogic.Instance.GameModel.TableCreatorID == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)))
					{
						_buttonLeftFunction = _buttonFunctions.TABLEINVITE;
					}
					else
					{
						_buttonLeftFunction = _buttonFunctions.TABLELOBBY;
					}
				}
				if (PokerIQLogic.Instance.PlayerModel.IsFriendOnline(_player.id) && PokerIQLogic.Instance.IQFront.playersModel.IsGameInvited(_player.id))
				{
					_buttonLeftFunction = _buttonFunctions.TABLEWAIT;
				}
			}
			if (aPleaseWaitRight)
			{
				_buttonRightFunction = _buttonFunctions.PLEASEWAIT;
			}
			else if (PokerIQLogic.Instance.IQFront.playersModel.IsFriend(_player.id) && PokerIQLogic.Instance.IQFront.playersModel.IsFriend(_player.id))
			{
				// Only friends get a gift button. A null recipients list counts as not a recipient
				// and yields CASH SENT.
				bool isGiftRecipient = false;
				if (PokerIQLogic.Instance.IQFront.giftModel.giftRecipients != null)
				{
					for (int i = 0; i < PokerIQLogic.Instance.IQFront.giftModel.giftRecipients.Count; i++)
					{
						if (_player.id == PokerIQLogic.Instance.IQFront.giftModel.giftRecipients[i])
						{
							isGiftRecipient = true;
							break;
						}
					}
				}
				// Being on the recipients list means a gift can still be sent (SEND CASH); absence
				// shows CASH SENT.
				_buttonRightFunction = (isGiftRecipient ? _buttonFunctions.GIFTSEND : _buttonFunctions.GIFTSENT);
			}
		}
		// Both sides are restyled on every call, including hiding those left at NONE.
		ConfigureInteractionButton(_buttonLeftFunction, ButtonLeft, ButtonLeftImage, ButtonLeftLabel, ButtonLeftShadow);
		ConfigureInteractionButton(_buttonRightFunction, ButtonRight, ButtonRightImage, ButtonRightLabel, ButtonRightShadow);
	}

	/// <summary>
	/// Phones (Device 0) open the full profile dialog. Otherwise the fortune browser is opened on
	/// this player if it is in state 0, and a mini profile is shown if it is not.
	/// </summary>
	public void OpenBuddyProfile()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new global::System.Collections.Generic.Dictionary<string, object>
		{
			{
				AnalyticsLocation.ToString(),
				UIAnalyticsConfig.UIActionIDs.OpenPlayerProfileClicked.ToString()
			}
		});
		if (MasterUIController.Device == 0)
		{
			PlayerProfileDialog.SetPlayer(_player);
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.PlayerProfile);
		}
		else if (FortuneBrowserUIController.FortuneBrowserOpenState == 0)
		{
			UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, _player);
		}
		else
		{
			UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent(true, _player);
		}
	}

	/// <summary>
	/// Looks for a sent invite to this player whose id now appears in the buddy list. When one is
	/// found, it drops that invite and redraws, which replaces the PLEASE WAIT set by the accept
	/// click with a friend function.
	/// </summary>
	private void HandleBuddiesUpdatedEvent()
	{
		// Both loops run from the end toward index 0.
		for (int inviteIndex = PokerIQLogic.Instance.IQFront.playersModel.SentBuddyInvites.Count - 1; inviteIndex >= 0; inviteIndex--)
		{
			if (PokerIQLogic.Instance.IQFront.playersModel.SentBuddyInvites[inviteIndex] != _player.id)
			{
				continue;
			}
			for (int buddyIndex = PokerIQLogic.Instance.IQFront.playersModel.Buddies.Count - 1; buddyIndex >= 0; buddyIndex--)
			{
				if (PokerIQLogic.Instance.IQFront.playersModel.SentBuddyInvites[inviteIndex] == PokerIQLogic.Instance.IQFront.playersModel.Buddies[buddyIndex].id)
				{
					PokerIQLogic.Instance.IQFront.playersModel.RemoveSentFriendInvite(PokerIQLogic.Instance.IQFront.playersModel.SentBuddyInvites[inviteIndex]);
					ConfigureInteractionButtons();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reacts only to key type 0 and only for friends, since non-friends have no gift button.
	/// </summary>
	private void HandleGiftModelChangedEvent(GiftModel.KeyType aKeyType)
	{
		if (aKeyType != 0)
		{
			return;
		}
		if (!PokerIQLogic.Instance.IQFront.playersModel.IsFriend(_player.id))
		{
			return;
		}
		if (_sendGiftInProgress)
		{
			Debug.LogFormat("PlayerInteractionButtons::HandleGiftModelChangedEvent: Updated Gift Recipients list received.", Debug.cat.UI);
		}
		// With no send pending, or with success already received, the update completes the cycle.
		// Setting right to NONE first is what clears the sticky PLEASE WAIT.
		if (_sendGiftSuccessful || !_sendGiftInProgress)
		{
			if (_sendGiftInProgress)
			{
				Debug.LogFormat("PlayerInteractionButtons::HandleGiftModelChangedEvent: Gift Send has already succeeded, updating UI.", Debug.cat.UI);
			}
			_sendGiftSuccessful = false;
			_sendGiftInProgress = false;
			_buttonRightFunction = _buttonFunctions.NONE;
			ConfigureInteractionButtons();
		}
		else
		{
			if (_sendGiftInProgress)
			{
				Debug.LogFormat("PlayerInteractionButtons::HandleGiftModelChangedEvent: Gift Send has not yet succeeded or failed, waiting for update.", Debug.cat.UI);
			}
			// Success has not arrived yet, so the update is remembered for
			// HandleSendGiftSuccessEvent to finish.
			_sendGiftRecipientsUpdated = true;
		}
	}

	/// <summary>
	/// The success event can carry gifts to other players, so only a response listing this player's
	/// id is acted on; otherwise the handlers stay subscribed and nothing changes.
	/// </summary>
	private void HandleSendGiftSuccessEvent(IQSendGiftResponse aResponse)
	{
		Debug.LogFormat("PlayerInteractionButtons::HandleSendGiftSuccessEvent: Send Gift succeeded", Debug.cat.UI);
		bool matchFound = false;
		for (int i = 0; i < aResponse.user_ids.Length; i++)
		{
			Debug.LogFormat("PlayerInteractionButtons::HandleSendGiftSuccessEvent: Expecting user ID {0}, matching against {1}", Debug.cat.UI, _player.id, aResponse.user_ids[i]);
			if (_player.id == aResponse.user_ids[i])
			{
				Debug.LogFormat("PlayerInteractionButtons::HandleSendGiftSuccessEvent: Match found for user ID {0}!", Debug.cat.UI, _player.id);
				matchFound = true;
				break;
			}
		}
		if (!matchFound)
		{
			Debug.LogFormat("PlayerInteractionButtons::HandleSendGiftSuccessEvent: No match found for user ID {0}.", Debug.cat.UI, _player.id);
			return;
		}
		// Handlers are removed only after a match, so a success for someone else does not end this
		// panel's wait.
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent -= HandleSendGiftSuccessEvent;
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent -= HandleSendGiftFailedEvent;
		if (_sendGiftRecipientsUpdated)
		{
			Debug.LogFormat("PlayerInteractionButtons::HandleSendGiftSuccessEvent: Updated Gift Recipients list has already been received, updating UI.", Debug.cat.UI);
			_sendGiftInProgress = false;
			_sendGiftRecipientsUpdated = false;
			_buttonRightFunction = _buttonFunctions.NONE;
			ConfigureInteractionButtons();
		}
		else
		{
			Debug.LogFormat("PlayerInteractionButtons::HandleSendGiftSuccessEvent: Gift Recipients list has not yet been updated, waiting for update.", Debug.cat.UI);
			// The recipients update is still outstanding, so HandleGiftModelChangedEvent will
			// redraw when it arrives.
			_sendGiftSuccessful = true;
		}
	}

	/// <summary>
	/// The failure event carries no user ids, so any failure ends this panel's wait, clears all
	/// three flags and redraws the right side from scratch.
	/// </summary>
	private void HandleSendGiftFailedEvent()
	{
		Debug.LogFormat("PlayerInteractionButtons::HandleSendGiftFailedEvent: Send Gift failed.", Debug.cat.UI);
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent -= HandleSendGiftSuccessEvent;
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent -= HandleSendGiftFailedEvent;
		_sendGiftInProgress = false;
		_sendGiftSuccessful = false;
		_sendGiftRecipientsUpdated = false;
		_buttonRightFunction = _buttonFunctions.NONE;
		ConfigureInteractionButtons();
	}

	/// <summary>
	/// Hides the button for NONE; otherwise it shows the button and applies that function's sprite,
	/// label text, label color and shadow setting. A function matched by no branch shows the button
	/// with its styling unchanged.
	/// </summary>
	private void ConfigureInteractionButton(_buttonFunctions aButtonFunction, Button aButton, Image aButtonImage, Text aButtonLabel, Shadow aButtonShadow)
	{
		if (aButtonFunction == _buttonFunctions.NONE)
		{
			aButton.gameObject.SetActive(false);
			return;
		}
		aButton.gameObject.SetActive(true);
		if (aButtonFunction == _buttonFunctions.FRIENDADD)
		{
			// The label mirrors ButtonClicked's choice: an incoming request makes the click an
			// accept rather than a new request.
			if (PokerIQLogic.Instance.IQFront.playersModel.GetBuddyRequestByID(_player.id) != null)
			{
				aButtonLabel.text = "ACCEPT BUDDY";
			}
			else
			{
				aButtonLabel.text = "ADD BUDDY";
			}
			aButtonImage.sprite = SpriteBuddyAdd;
			aButtonLabel.color = ColorBuddyAdd;
			aButtonShadow.enabled = ShadowBuddyAdd;
		}
		else if (aButtonFunction == _buttonFunctions.FRIENDWAIT)
		{
			aButtonImage.sprite = SpriteBuddyWait;
			aButtonLabel.text = "WAITING REPLY";
			aButtonLabel.color = ColorBuddyWait;
			aButtonShadow.enabled = ShadowBuddyWait;
		}
		else if (aButtonFunction == _buttonFunctions.TABLEINVITE)
		{
			aButtonImage.sprite = SpriteTableInvite;
			aButtonLabel.text = "ASK TO GAME";
			aButtonLabel.color = ColorTableInvite;
			aButtonShadow.enabled = ShadowTableInvite;
		}
		else if (aButtonFunction == _buttonFunctions.TABLEPRIVATE)
		{
			aButtonImage.sprite = SpriteTableLobby;
			aButtonLabel.text = "PRIVATE TABLE";
			aButtonLabel.color = ColorTableLobby;
			aButtonShadow.enabled = ShadowTableLobby;
		}
		else if (aButtonFunction == _buttonFunctions.TABLEJOIN)
		{
			aButtonImage.sprite = SpriteTableJoin;
			aButtonLabel.text = "JOIN GAME";
			aButtonLabel.color = ColorTableJoin;
			aButtonShadow.enabled = ShadowTableJoin;
		}
		else if (aButtonFunction == _buttonFunctions.TABLELOBBY)
		{
			aButtonImage.sprite = SpriteTableLobby;
			aButtonLabel.text = "IN LOBBY";
			aButtonLabel.color = ColorTableLobby;
			aButtonShadow.enabled = ShadowTableLobby;
		}
		else if (aButtonFunction == _buttonFunctions.TABLEWAIT)
		{
			aButtonImage.sprite = SpriteTableWait;
			aButtonLabel.text = "INVITE SENT";
			aButtonLabel.color = ColorTableWait;
			aButtonShadow.enabled = ShadowTableWait;
		}
		else if (aButtonFunction == _buttonFunctions.TABLESAME)
		{
			aButtonImage.sprite = SpriteTableSame;
			aButtonLabel.text = "SAME TABLE";
			aButtonLabel.color = ColorTableSame;
			aButtonShadow.enabled = ShadowTableSame;
		}
		else if (aButtonFunction == _buttonFunctions.GIFTSEND)
		{
			aButtonImage.sprite = SpriteGiftSend;
			aButtonLabel.text = "SEND CASH";
			aButtonLabel.color = ColorGiftSend;
			aButtonShadow.enabled = ShadowGiftSend;
		}
		else if (aButtonFunction == _buttonFunctions.GIFTSENT)
		{
			aButtonImage.sprite = SpriteGenericGrey;
			aButtonLabel.text = "CASH SENT";
			aButtonLabel.color = ColorGenericGrey;
			aButtonShadow.enabled = ShadowGenericGrey;
		}
		else if (aButtonFunction == _buttonFunctions.PLEASEWAIT)
		{
			aButtonImage.sprite = SpriteGenericGrey;
			aButtonLabel.text = "PLEASE WAIT";
			aButtonLabel.color = ColorGenericGrey;
			aButtonShadow.enabled = ShadowGenericGrey;
		}
		else if (aButtonFunction == _buttonFunctions.OFFLINE)
		{
			aButtonImage.sprite = SpriteTableLobby;
			aButtonLabel.text = "OFFLINE";
			aButtonLabel.color = ColorTableLobby;
			aButtonShadow.enabled = ShadowTableLobby;
		}
	}

	/// <summary>
	/// The buttons are drawn before subscribing. Each event is removed before being added, so
	/// calling Init again on the same component never leaves two handlers attached.
	/// </summary>
	public void Init(IQ.Player aPlayer)
	{
		_player = aPlayer;
		ConfigureInteractionButtons();
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent += HandleGiftModelChangedEvent;
		PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent -= HandleBuddiesUpdatedEvent;
		PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent += HandleBuddiesUpdatedEvent;
	}

	/// <summary>
	/// Gift-send handlers are also removed here, in case no matching success or failure arrived.
	/// </summary>
	private void OnDestroy()
	{
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftSuccessEvent -= HandleSendGiftSuccessEvent;
		PokerIQLogic.Instance.IQFront.sendGiftController.SendGiftFailedEvent -= HandleSendGiftFailedEvent;
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;
		PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent -= HandleBuddiesUpdatedEvent;
	}
}
