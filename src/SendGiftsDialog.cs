using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

#if SELRANEX_CAT_DEBUG
using Debug = SELRANEX.Debug;
#endif

/// <summary>
/// Displays a set of a buddies that new gifts are available to be sent to, allowing the user to deselect ones they do
/// not wish to send gifts to, as well as a set of all buddies that gifts are not being sent to for any reason, allowing
/// for reselection of such buddies. Also contains useful information regarding any errors that may have occurred during
/// the sending of gifts.
/// </summary>
public class SendGiftsDialog : AbstractPokerDialog
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("Prefabs")]
	public GameObject PlayerItemPrefab;

	[Header("List References")]
	public Transform FriendsNotSelected;
	public Transform FriendsSelected;

	[Header("Search References")]
	public InputField SearchText;
	public GameObject ButtonClear;
	public Text NotSelectedNotMatchingText;
	public Text SelectedNotMatchingText;

	[Header("Control References")]
	public GameObject SelectAllCheckBoxMark;
	public GameObject ButtonSendCash;
	public GameObject ButtonSelectFriends;

	[Header("Label References")]
	public GameObject WaitWhileObject;
	public GameObject NoRecipientsObject;
	public GameObject NoBuddiesObject;
	public GameObject ErrorOccurredObject;

	private List<SendGiftsSlot> _notSelectedItems;
	private List<SendGiftsSlot> _selectedItems;

	private string _currentSearchText;

	private const int GIFT_LIMIT = 20;

	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get
		{
			return DialogUIControllerActual.DialogsAvailable.SendGifts;
		}
	}

	public void SelectAllButtonClicked()
	{
		if (_notSelectedItems.Count == 0)
		{
			foreach (SendGiftsSlot item in _selectedItems)
			{
				_notSelectedItems.Add(item);
				AddItemToTransform(item, FriendsNotSelected);
				item.SetSelected(false);
			}
			_selectedItems.Clear();
		}
		else
		{
			foreach (SendGiftsSlot item in _notSelectedItems)
			{
				_selectedItems.Add(item);
				AddItemToTransform(item, FriendsSelected);
				item.SetSelected(true);
			}
			_notSelectedItems.Clear();
		}

		if (_currentSearchText != null)
		{
			UpdateItemsVisibilityByCurrentSearchText();
		}

		UpdateControlButtons();
	}

	public void ClearButtonClicked()
	{
		SearchText.text = string.Empty;
		OnSearchTextChanged(null);
	}

	public void SendCashButtonClicked()
	{
		if (_selectedItems.Count == 0)
		{
			Debug.LogError("SendGiftsDialog::SendCashButtonClicked: '_selectedItems' list is empty");
			UpdateControlButtons();
			return;
		}

		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() {
			{AnalyticsLocation.ToString(),UIAnalyticsConfig.UIActionIDs.SendGiftClicked.ToString()},
			{"gifts", _selectedItems.Count}
		});

		int[] selectedPeopleIDs = new int[_selectedItems.Count];
		for (int i = 0; i < _selectedItems.Count; i++)
		{
			selectedPeopleIDs[i] = _selectedItems[i].GetFriendID();
		}

		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent += HandleGiftRecipientsChangedEvent;

		var gift = PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.GIFT_DOLLAR_S));

		PokerIQLogic.Instance.IQFront.sendGiftController.SendGift(selectedPeopleIDs, gift, gift.id);
		PokerIQLogic.Instance.IQFront.facebookManager.ApprequestByContext("SENDGIFT",
			result =>
			{
				if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
				{
					Debug.LogFormat(Debug.cat.Facebook, "Successfully sent apprequest gift (result: {0})", result);
				}
				else
				{
					Debug.LogWarningFormat(Debug.cat.Facebook, "Could not send apprequest gift (result: {0})", result);
				}
			},
			selectedPeopleIDs.Select(recipient => recipient.ToString()).ToList());

		foreach (SendGiftsSlot item in _selectedItems)
		{
			RemoveItem(item);
		}
		_selectedItems.Clear();

		if (_notSelectedItems.Count == 0)
		{
			NoRecipientsObject.SetActive(true);
			UpdateControlButtons();
		}
	}

	public void CloseButtonClicked()
	{
		HideDialog();
	}

	/// <summary>
	/// Event received when a SendGiftsSlot in either list is tapped.
	/// </summary>
	/// <param name="aPlayerSlot"></param>
	public void ItemClicked(SendGiftsSlot aPlayerSlot)
	{
		if (_notSelectedItems.Contains(aPlayerSlot))
		{
			_notSelectedItems.Remove(aPlayerSlot);
			_selectedItems.Add(aPlayerSlot);
			AddItemToTransform(aPlayerSlot, FriendsSelected);
			aPlayerSlot.SetSelected(true);
			UpdateControlButtons();
		}
		else if (_selectedItems.Contains(aPlayerSlot))
		{
			_selectedItems.Remove(aPlayerSlot);
			_notSelectedItems.Add(aPlayerSlot);
			AddItemToTransform(aPlayerSlot, FriendsNotSelected);
			aPlayerSlot.SetSelected(false);
			UpdateControlButtons();
		}
		else
		{
			Debug.LogError("SendGiftsDialog::ItemClicked: PlayerItem wasn't in either list");
		}
	}

	/// <summary>
	/// Event received when the search field is updated.
	/// </summary>
	/// <param name="aNewSearchText">The text currently in the field.</param>
	public void OnSearchTextChanged(string aNewSearchText)
	{
		if (string.IsNullOrEmpty(aNewSearchText))
		{
			ButtonClear.SetActive(false);
			foreach (SendGiftsSlot item in _selectedItems)
			{
				item.gameObject.SetActive(true);
			}
			foreach (SendGiftsSlot item in _notSelectedItems)
			{
				item.gameObject.SetActive(true);
			}

			NotSelectedNotMatchingText.gameObject.SetActive(false);
			SelectedNotMatchingText.gameObject.SetActive(false);

			_currentSearchText = null;
		}
		else
		{
			_currentSearchText = aNewSearchText.ToLower();
			UpdateItemsVisibilityByCurrentSearchText();
			ButtonClear.SetActive(true);
		}
	}

	/// <summary>
	/// Event received when an updated gift recipients list is received from the server.
	/// </summary>
	/// <param name="aKeyType"></param>
	private void HandleGiftRecipientsChangedEvent(IQ.GiftModel.KeyType aKeyType)
	{
		if (aKeyType != IQ.GiftModel.KeyType.GiftRecipients)
		{
			return;
		}

		Debug.LogFormat(Debug.cat.Debug, "SendGiftsDialog::HandleGiftRecipientsChangedEvent: Updated Gift Recipients ({0}) received from server.",
			PokerIQLogic.Instance.IQFront.giftModel.giftRecipients.Count);

		WaitWhileObject.SetActive(false);
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftRecipientsChangedEvent;

		if (PokerIQLogic.Instance.IQFront.playersModel.Buddies.Count > 0)
		{
			PopulateLists(new List<int>(PokerIQLogic.Instance.IQFront.giftModel.giftRecipients), true);
		}
		else
		{
			NoBuddiesObject.SetActive(true);
		}
	}

	/// <summary>
	/// Populates the lists of buddies that were received from the server.
	/// </summary>
	/// <param name="aGiftRecipients">List of buddies received from the server.</param>
	/// <param name="aSelectAll">Flag indicating whether to add populate the selected or unselected list.
	///		false - unselected list
	///		true - selected list
	/// </param>
	private void PopulateLists(IList<int> aGiftRecipients, bool aSelectAll = false)
	{
		NoRecipientsObject.SetActive(aGiftRecipients.Count == 0);

		Debug.LogFormat(Debug.cat.Debug, "SendGiftsDialog::PopulateLists: Populating list of buddies.");

		if (aGiftRecipients.Count > GIFT_LIMIT)
		{
			Debug.LogFormat(Debug.cat.Debug, "SendGiftsDialog::PopulateLists: Player has too many Facebook friends to send Gifts to in one go ({0}), limiting to {1}.",
				aGiftRecipients.Count, GIFT_LIMIT);
		}

		_notSelectedItems.ForEach(slot => aGiftRecipients.Remove(slot.GetFriendID()));
		_selectedItems.ForEach(slot => aGiftRecipients.Remove(slot.GetFriendID()));

		// make sure that we have at most the set gift limit of recipients, drop an arbitrary recipient if we're over the limit
		while (aGiftRecipients.Count > GIFT_LIMIT)
		{
			aGiftRecipients.RemoveAt(UnityEngine.Random.Range(0, aGiftRecipients.Count));
		}

		for (int i = 0; i < aGiftRecipients.Count; i++)
		{
			IQ.Player friend = PokerIQLogic.Instance.IQFront.playersModel.GetPlayer(aGiftRecipients[i]);
			if (friend == null)
			{
				continue;
			}

			GameObject newItem = Instantiate(PlayerItemPrefab);
			SendGiftsSlot newItemManager = newItem.GetComponent<SendGiftsSlot>();
			newItemManager.Init(this, aGiftRecipients[i], friend.firstName + " " + friend.lastName);
			newItemManager.SetSelected(aSelectAll);

			newItem.name = "Item: " + newItemManager.GetFriendName();
			AddItemToTransform(newItemManager, aSelectAll ? FriendsSelected : FriendsNotSelected);
			(aSelectAll ? _selectedItems : _notSelectedItems).Add(newItemManager);
		}

		UpdateControlButtons();
	}

	/// <summary>
	/// Parents the aPlayerItemScript object to aParentTransform and places it before the first child alphabetically
	/// that does not come before aPlayerItemScript alphabetically.
	/// </summary>
	/// <param name="aPlayerItemScript">Item manager to parent.</param>
	/// <param name="aParentTransform">Transform to parent to.</param>
	private void AddItemToTransform(SendGiftsSlot aPlayerItemScript, Transform aParentTransform)
	{
		string itemFriendName = aPlayerItemScript.GetFriendName();

		int itemIndex = 0;
		foreach (Transform childTransform in aParentTransform)
		{
			SendGiftsSlot childItemManager = childTransform.GetComponent<SendGiftsSlot>();
			if (childItemManager == null)
			{
				break;
			}

			string childFriendName = childItemManager.GetFriendName();
			if (childFriendName.CompareTo(itemFriendName) > 0)
			{
				break;
			}

			++itemIndex;
		}

		aPlayerItemScript.transform.SetParent(aParentTransform, false);
		aPlayerItemScript.transform.SetSiblingIndex(itemIndex);
	}

	/// <summary>
	/// Destroys the game object that aPlayerItemScript is attached to.
	/// </summary>
	/// <param name="aPlayerItemScript">Item manager to destroy.</param>
	private void RemoveItem(SendGiftsSlot aPlayerItemScript)
	{
		Destroy(aPlayerItemScript.gameObject);
	}

	#region Item Filtering

	private void UpdateItemsVisibilityByCurrentSearchText()
	{
		SetItemsVisibilityByCurrentSearchText(_notSelectedItems, NotSelectedNotMatchingText);
		SetItemsVisibilityByCurrentSearchText(_selectedItems, SelectedNotMatchingText);
	}

	/// <summary>
	/// Updates the visibility of the items in a list based on whether they match the search text,
	/// then updates the affiliated text accordingly.
	/// </summary>
	/// <param name="items">List of item managers to filter.</param>
	/// <param name="notMatchingText">Text that displays the number of mismatching items.</param>
	private void SetItemsVisibilityByCurrentSearchText(List<SendGiftsSlot> items, Text notMatchingText)
	{
		int hiddenItems = 0;
		foreach (SendGiftsSlot item in items)
		{
			bool shouldBeShown = item.GetFriendName().ToLower().Contains(_currentSearchText);
			item.gameObject.SetActive(shouldBeShown);
			if (!shouldBeShown)
			{
				++hiddenItems;
			}
		}

		if (hiddenItems > 0)
		{
			notMatchingText.text = "  " + (hiddenItems < items.Count ? "+ " : string.Empty) + hiddenItems + " not matching the search";
			notMatchingText.gameObject.SetActive(true);
		}
		else
		{
			notMatchingText.gameObject.SetActive(false);
		}
	}

	#endregion

	/// <summary>
	/// Updates which control buttons are enabled depending on whether any profiles are in the selected list.
	/// </summary>
	private void UpdateControlButtons()
	{
		bool showSendGiftButton = _selectedItems.Count > 0;
		ButtonSendCash.SetActive(showSendGiftButton);
		ButtonSelectFriends.SetActive(!showSendGiftButton);

		bool NoRecipientsObjectsAreNotSelected = _notSelectedItems.Count > 0;
		SelectAllCheckBoxMark.SetActive(showSendGiftButton && !NoRecipientsObjectsAreNotSelected);
	}

	/// <summary>
	/// Unsubscribes from the event for updates to the gift recipient list and calls to hide the dialog.
	/// </summary>
	public override void HideDialog()
	{
		if(Animating)
		{
			return;
		}
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftRecipientsChangedEvent;
		RemoveSelf = true;
		AnimateDialogOut();
		DismissDialog();
	}

	/// <summary>
	/// Initializes the buddy lists and finishes initialization of the dialog.
	/// </summary>
	/// <param name="dialogParams">Parameters that would be received from the dialog manager.</param>
	public override void Init(PokerDialogParameters dialogParams = null)
	{
		base.Init(dialogParams);

		_notSelectedItems = new List<SendGiftsSlot>();
		_selectedItems = new List<SendGiftsSlot>();
		_currentSearchText = null;

		UpdateControlButtons();
		ButtonClear.SetActive(false);
		NotSelectedNotMatchingText.gameObject.SetActive(false);
		SelectedNotMatchingText.gameObject.SetActive(false);

		WaitWhileObject.SetActive(false);
		NoRecipientsObject.SetActive(false);
		NoBuddiesObject.SetActive(false);
		ErrorOccurredObject.SetActive(false);

		Debug.LogFormat(Debug.cat.Debug, "SendGiftsDialog::Init: Requesting Gift Recipients from server.");
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent += HandleGiftRecipientsChangedEvent;

		WaitWhileObject.SetActive(true);

		var gift = PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.GIFT_DOLLAR_S));

		PokerIQLogic.Instance.IQFront.giftRecipientsController.RequestGiftRecipients(PokerIQLogic.Instance.PokerConfigModel.GiftIntervalPlayerCash, gift.id);
	}
}
