/*
 * One On Air card. Init copies the message's player, fortune id and button destination, then sets
 * up the action button and player info. ShowMessage slides the card to x = 0 or places it there,
 * and HideMessage fades it out while sliding it left. The action button dispatches on the
 * destination: "fortuneinfo" opens the fortune detail, and "invitetoplay" joins the inviter's
 * table or reports that they left. Subclasses override Init and ShowFortuneModel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELRANEX;

public class SidebarOnAirCarouselContent : MonoBehaviour
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("Common UI Elements")]
	public Image PlayerAvatar;
	public Text PlayerName;
	public Text PlayerWealth;
	public Image PlayerFlag;
	public CanvasGroup MessageFadeGroup;
	public GameObject ButtonContainer;
	public Text ActionButtonLabel;
	public Button ActionButton;

	protected OnAirMessage _onAirMessage;
	public OnAirMessage OnAirMessage
	{
		get { return _onAirMessage; }
	}

	protected IQ.Player _player;
	public IQ.Player Player
	{
		get { return _player; }
	}

	protected int _playerID;
	public int PlayerID
	{
		get { return _playerID; }
	}

	protected int _fortuneID;
	public int FortuneID
	{
		get { return _fortuneID; }
	}

	protected string _buttonDestination = string.Empty;

	/// <summary>
	/// Each Init puts the card 500 units left of its resting x of 0, ready to slide in.
	/// </summary>
	private Vector2 _messageStartPosition = new Vector2(-500, 0);

	public virtual void ShowFortuneModel()
	{

	}

	public void PlayerClicked()
	{
		// Opens the friends panel on the right only when it is empty, then shows the mini profile.
		if(_player != null)
		{
			if(SidebarUIController.ActiveContentRight == SharedContent.Types.NONE)
			{
				UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.FRIENDS);
			}
			UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent(true, _player);
		}
	}

	public void ActionButtonClicked()
	{
		if(string.IsNullOrEmpty(_buttonDestination))
		{
			return;
		}

		// The destination is matched case-insensitively.
		switch(_buttonDestination.ToLower()) {
			case "fortuneinfo":
				UIEventManager.Instance.FireShowFortuneDetailEvent(_fortuneID);
				break;
			case "invitetoplay":
				// Both the table id and the location id must be above 0 for a join.
				int tableID = PokerIQLogic.Instance.PlayerModel.FriendTable(_playerID);
				int locationID = PokerIQLogic.Instance.PlayerModel.FriendLocation(_playerID);

				//close the dialog/sidebar
				if(DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.OnAirBase)
				{
					// Inside the On Air dialog, the message is removed and marked read before the
					// dialog hides.
					PokerIQLogic.Instance.PlayerModel.RemoveOwnOnAirMessage(_onAirMessage.message_id);
					PokerIQLogic.Instance.CommonController.OnAirMessageRead(_onAirMessage.message_id);
					DialogManager.CurrentDialog.HideDialog();
				}

				if(tableID > 0 && locationID > 0)
				{
					SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() { { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.JoinGameClicked.ToString() } }, false);

					//if not at lobby (or if selective lobby?), make the player leave the table they're at
					if(StateEngine.CurrentState == StateEngine.GAME && !PokerIQLogic.Instance.GameModel.IsSpectating)
					{
						// A seated player in a game must confirm leaving first, and spectators
						// join directly.
						ConfirmLeaveActiveGameParameters parameters = new ConfirmLeaveActiveGameParameters(_playerID);
						DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ConfirmLeaveActiveGame, parameters);
					}
					else
					{
						// The numeric location id is converted to the Location enum.
						Location location = (Location)Enum.ToObject(typeof(Location), locationID);

						PokerIQLogic.Instance.LobbyController.SetPlayerLocation(location);

						LoadingUIController.Instance.LoadSceneAndThen(SceneDefinitions.GAME, typeof(GameUIController), PokerIQLogic.Instance.LobbyController.GotoChosenGame, tableID, TablePrivacyLevel.Public);
					}
				}
				else
				{
					SELRANEX.Debug.LogWarningFormat("Invite sender for userinvitetoplay OnAir message {0} isn't at table or in game anymore, mark message as read and skip it", _onAirMessage.message_id);

					//can't join, fire an error?
					GenericParameters parameters = new GenericParameters("The player who invited you to play has left the game.", true, UIButton.ButtonType.OK.ToString());
					DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Generic, parameters, false);
				}

				//Close the sidebar?
				if(GetComponentInParent<SidebarOnAirCarousel>()!=null)
				{
					// Inside the carousel, it advances past this card and may close the sidebar.
					GetComponentInParent<SidebarOnAirCarousel>().OnAirJoinTableClicked();
				}

				break;
			default:
				break;
		}
	}

	public void ShowMessage(bool aImmediate = false)
	{
		if(aImmediate)
		{
			gameObject.transform.localPosition = Vector2.zero;
		}
		else
		{
			// Slides to x = 0 over 5 seconds.
			LeanTween.moveLocalX(gameObject, 0, 5f).setEase(LeanTweenType.easeOutQuart);
		}
	}

	public void HideMessage()
	{
		// Alpha goes to 0 over 2 seconds through FadeMessage. The carousel's Update watches this
		// alpha.
		LeanTween.value(gameObject, FadeMessage, MessageFadeGroup.alpha, 0f, 2f);
		LeanTween.moveLocalX(gameObject, -100, 3f).setEase(LeanTweenType.easeInQuart);
	}

	private void FadeMessage(float aAlpha)
	{
		MessageFadeGroup.alpha = aAlpha;
	}

	private void ConfigurePlayerInfo()
	{
		// Each UI field is optional and skipped when unassigned.
		if(_player == null)
		{
			return;
		}

		if(PlayerName != null)
		{
			PlayerName.text = _player.firstName.ToUpper();
		}

		if(PlayerWealth != null)
		{
			PlayerWealth.text = PokerMisc.FormatChipAmountWithDollarSign(_player.Score);
		}

		if(this.PlayerAvatar != null)
		{
			ProfilePictureCache.Instance.LoadProfilePictureToImage(_player, this.PlayerAvatar);
		}

		if(!string.IsNullOrEmpty(_player.countryid) && PlayerFlag != null)
		{
			PlayerFlag.sprite = FlagSpriteReference.GetSprite(_player.countryid);
		}
	}

	private void ConfigureActionButton()
	{
		if(ButtonContainer == null)
		{
			return;
		}

		// Shown first, then hidden for any unrecognized destination, the empty one included.
		ButtonContainer.SetActive(true);

		switch(_buttonDestination.ToLower())
		{
			case "fortuneinfo":
				ActionButtonLabel.text = "MORE INFO";
				break;
			case "invitetoplay":
				ActionButtonLabel.text = "JOIN TABLE";
				break;
			default :
				UnityEngine.Debug.LogWarningFormat("SidebarOnAirCarouselContent::ConfigureActionButton: On Air message ID {0} (type '{1}') contained unrecognized button destination '{2}'. Disabling action button", _onAirMessage.message_id, _onAirMessage.type, _buttonDestination);
				//don't show a broken button, hide it unless there's a button destination
				ButtonContainer.SetActive(false);
				break;
		}
	}

	public virtual void Init(OnAirMessage aOnAirMessage)
	{
		_onAirMessage = aOnAirMessage;

		transform.localPosition = _messageStartPosition;
		MessageFadeGroup.alpha = 1.0f;

		// A message without a player keeps the previous one's player, as recycled cards
		// are not cleared.
		if(aOnAirMessage.player != null)
		{
			// A message with no player keeps the card's previous player.
			_player = aOnAirMessage.player;
		}
		_playerID = aOnAirMessage.UserID;

		// A fortune id of 0 or below is stored as 0. For example, -1 becomes 0.
		if(aOnAirMessage.FortuneID > 0)
		{
			_fortuneID = aOnAirMessage.FortuneID;
		}
		else
		{
			_fortuneID = 0;
		}

		if(!string.IsNullOrEmpty(aOnAirMessage.ButtonDestination))
		{
			_buttonDestination = aOnAirMessage.ButtonDestination;
		}
		else
		{
			_buttonDestination = string.Empty;
		}

		ConfigureActionButton();
		ConfigurePlayerInfo();
	}

	/// <summary>
	/// Always uses the own user with the "fortuneinfo" destination, and leaves _onAirMessage
	/// unchanged.
	/// </summary>
	public virtual void Init(int aFortuneID)
	{
		transform.localPosition = _messageStartPosition;
		MessageFadeGroup.alpha = 1.0f;

		_player = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser();
		_playerID = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id;
		_fortuneID = aFortuneID;

		_buttonDestination = "fortuneinfo";

		ConfigureActionButton();
		ConfigurePlayerInfo();
	}
}
