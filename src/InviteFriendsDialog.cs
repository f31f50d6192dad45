/*
 * Drives a dialog where the user moves invitable Facebook friends between an unselected list and a
 * selected list, then sends app invites to the selected ones. Init either fills the lists from
 * friends preloaded in the parameters or, when the user_friends permission is present, fetches
 * them through the Graph API. Without that permission, a login button can grant it and then
 * trigger the fetch. The two item lists mirror which parent transform each row sits under, and
 * they drive the search filter, the select-all toggle and the invite button state. Init must run
 * before any handler, because it creates the lists.
 */
using IQ;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Newtonsoft.Json;

/// <summary>
/// Each row created by populateLists is kept in one of the two lists and parented under the
/// matching transform. The handlers below always move a row's list entry and its parent together.
/// </summary>
public class InviteFriendsDialog : AbstractPokerDialog {

	[Header("Prefabs")]
	public GameObject playerItemPrefab;

	[Header("List References")]
	public Transform	friendsNotSelected;
	public Transform	friendsSelected;

	[Header("Search References")]
	public InputField	searchText;
	public GameObject	clearButton;
	/// <summary>
	/// Labels shown under each list while a search hides some of its rows, carrying the count of
	/// hidden rows.
	/// </summary>
	public Text			notSelectedNotMatchingText;
	public Text			selectedNotMatchingText;

	[Header("Control References")]
	public GameObject	selectAllCheckBoxMark;
	/// <summary>
	/// One of these two is active at a time, depending on whether any row is selected.
	/// </summary>
	public GameObject	inviteButtonEnabled;
	public GameObject	inviteButtonDisabled;

	[Header("Label References")]
	public GameObject 	waitWhileObject;
	public GameObject  	noFriendsObject;
	public GameObject	errorOccurredObject;

	[Header("Permission References")]
	public GameObject 	MissingPermission;
	public GameObject 	LoginWithFriendsPermission;

	List<InviteFriendsDialogPlayerItem> notSelectedItems;
	List<InviteFriendsDialogPlayerItem> selectedItems;
	/// <summary>
	/// Lower-cased search text, or null when no search is active; onSelectAllClicked uses null to
	/// skip refiltering.
	/// </summary>
	string currentSearchText;

	public override DialogUIControllerActual.DialogsAvailable DialogType {
		get { return DialogUIControllerActual.DialogsAvailable.InviteFriends; }
	}

	public override void Init(PokerDialogParameters dialogParams = null) {
		base.Init(dialogParams);

		notSelectedItems = new List<InviteFriendsDialogPlayerItem>();
		selectedItems = new List<InviteFriendsDialogPlayerItem>();
		currentSearchText = null;

		updateControlButtons();
		clearButton.SetActive(false);
		notSelectedNotMatchingText.gameObject.SetActive(false);
		selectedNotMatchingText.gameObject.SetActive(false);

		// close panels that are used when there are problems
		waitWhileObject.SetActive(false);
		noFriendsObject.SetActive(false);
		errorOccurredObject.SetActive(false);

		// let's see what is missing
		MissingPermission.gameObject.SetActive(
			!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains("user_friends"));

		// dialogParams must be an InviteFriendsDialogParameters. Preloaded friends take precedence
		// over fetching. With neither friends nor permission, the lists stay empty until the login
		// path fetches them.
		InviteFriendsDialogParameters inviteFriendsDialogParams = (InviteFriendsDialogParameters)dialogParams;
		List<InvitableFriend> invitableFriends = inviteFriendsDialogParams.InvitableFriends;
		if (invitableFriends != null) {
			// we have preloaded the invitable friends
			populateLists(invitableFriends, inviteFriendsDialogParams.InitiallySelectAll);
		} else if (
			PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains("user_friends")) {
			// we have permission to ask the invitable friends
			requestInvitableFriends(inviteFriendsDialogParams.InitiallySelectAll);
		}
	}

	public void itemClicked(InviteFriendsDialogPlayerItem playerItem) {
		// let's see in which list the item was in and move it to the other list

		if (notSelectedItems.Contains(playerItem)) {
			notSelectedItems.Remove(playerItem);
			selectedItems.Add(playerItem);

			addItemToTransform(
				playerItem,
				friendsSelected);

			playerItem.setSelected(true);
			updateControlButtons();
		} else if (selectedItems.Contains(playerItem)){
			selectedItems.Remove(playerItem);
			notSelectedItems.Add(playerItem);

			addItemToTransform(
				playerItem,
				friendsNotSelected);

			playerItem.setSelected(false);
			updateControlButtons();
		} else {
			Debug.LogError("InviteFriendsDialogHandler.itemClicked(): PlayerItem wasn't in either list");
		}
	}

	public void onSelectAllClicked() {
		// Acts as a toggle: with nothing left unselected it deselects every row; otherwise it
		// selects all unselected rows and leaves already selected ones in place. For example, 3
		// selected and 2 unselected become 5 selected.
		if (notSelectedItems.Count == 0) {
			foreach (InviteFriendsDialogPlayerItem item in selectedItems) {
				notSelectedItems.Add(item);
				addItemToTransform(
					item,
					friendsNotSelected);
				item.setSelected(false);
			}
			selectedItems.Clear();
		} else {
			foreach (InviteFriendsDialogPlayerItem item in notSelectedItems) {
				selectedItems.Add(item);
				addItemToTransform(
					item,
					friendsSelected);
				item.setSelected(true);
			}
			notSelectedItems.Clear();
		}

		// Moved rows change each list's hidden count, so the not-matching labels are recomputed
		// while a search is active.
		if (currentSearchText != null) {
			updateItemsVisibilityByCurrentSearchText();
		}
		updateControlButtons();
	}

	public void onSearchTextChanged(string newSearchText) {
		// Empty or null text ends the search: all rows become visible and both labels are hidden.
		if (string.IsNullOrEmpty(newSearchText)) {
			clearButton.SetActive(false);

			// no text, let's set everything visible
			foreach (InviteFriendsDialogPlayerItem item in selectedItems) {
				item.gameObject.SetActive(true);
			}
			foreach (InviteFriendsDialogPlayerItem item in notSelectedItems) {
				item.gameObject.SetActive(true);
			}

			notSelectedNotMatchingText.gameObject.SetActive(false);
			selectedNotMatchingText.gameObject.SetActive(false);
			currentSearchText = null;
		} else {
			// see if we have some matches
			currentSearchText = newSearchText.ToLower();
			updateItemsVisibilityByCurrentSearchText();
			clearButton.SetActive(true);
		}
	}

	/// <summary>
	/// Passing null takes the empty branch of onSearchTextChanged, which shows all rows and hides
	/// the clear button and both labels.
	/// </summary>
	public void onClearButtonClicked() {
		// set the input to empty
		searchText.text = string.Empty;

		// call the event handler changing the text, will activate the filtering logic
		onSearchTextChanged(null);
	}

	public void onInviteFriendsButtonClicked() {
		int inviteCount = selectedItems.Count;
		// Guards against a click with no selection; the buttons are refreshed so the disabled
		// state shows again.
		if (inviteCount == 0) {
			Debug.LogError("InviteFriendsDialog.onInviteFriendsButtonClicked() called when 'selectedItems' list is empty");
			updateControlButtons();
			return;
		}

		// Friend ids are copied from the selected rows in list order and passed to the request
		// with the "INVITE" context.
		string[] friendIds = new string[inviteCount];
		for (int i=0; i<inviteCount; ++i) {
			friendIds[i] = selectedItems[i].getInvitableFriend().id;
		}

		SELRANEX.Debug.LogFormat("Sending FB invite to {0} friends", SELRANEX.Debug.cat.Facebook, inviteCount);
		PokerIQLogic.Instance.IQFront.facebookManager.ApprequestByContext(
			"INVITE",
			(IAppRequestResult result) =>
			{
				// A cancelled or failed request only logs a warning and leaves both lists
				// unchanged.
				if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) {
					SELRANEX.Debug.LogWarning("Failed to do apprequest, result.Cancelled="+result.Cancelled+", result.Error="+result.Error, SELRANEX.Debug.cat.Facebook, null);
					return;
				}

				SELRANEX.Debug.Log("Doing apprequest success!", SELRANEX.Debug.cat.Facebook);

				// remove the invited friends from the lists
				foreach (InviteFriendsDialogPlayerItem item in selectedItems) {
					RemoveItem(item);
				}
				selectedItems.Clear();

				updateControlButtons();
			},
			friendIds.ToList());
	}

	public void onCloseButtonClicked() {
		HideDialog();
	}

	public void LoginWithFriendsPermissionClicked() {
		PokerIQLogic.Instance.IQFront.facebookManager.LogInWithReadPermissions(HandleFBLoginReady, new string[] { PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_friends) });
	}

	void HandleFBLoginReady(ILoginResult aResult) {
		// If the login did not grant user_friends, the dialog stays as it is. Otherwise the
		// permission panel hides and friends are fetched with all rows preselected.
		if (!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_friends))) {
			return;
		}

		MissingPermission.SetActive(false);
		requestInvitableFriends(true);
	}

	void requestInvitableFriends(bool selectAll) {
		// The wait panel stays up until the Graph callback runs or the call throws.
		waitWhileObject.SetActive(true);

		// The catch handles exceptions thrown out of the API call itself, hiding the wait panel
		// and showing the error panel.
		try {
			PokerIQLogic.Instance.IQFront.facebookManager.API(
				"/me/invitable_friends", 
				HttpMethod.GET,
				null, 
				(IGraphResult result) => {
					waitWhileObject.SetActive(false);

					// Cancellation, an error, or a body that deserializes to null shows the error
					// panel. A response with null data counts as having no friends.
					if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) {
						errorOccurredObject.SetActive(true);
						return;
					}

					FBInvitable_FriendsResponse response = JsonConvert.DeserializeObject<FBInvitable_FriendsResponse>(result.RawResult);
					if (response == null) {
						errorOccurredObject.SetActive(true);
						return;
					}

					populateLists(response.data ?? new List<InvitableFriend>(), selectAll);
				});
		} catch (Exception) {
			// Maybe we don't have internet connection or something
			waitWhileObject.SetActive(false);
			errorOccurredObject.SetActive(true);
		}
	}

	private void populateLists(IList<InvitableFriend> invitableFriends, bool selectAll) {
		// An empty list shows the no-friends panel and creates no rows.
		if (invitableFriends.Count == 0) {
			// All are invited already or no friends using this
			noFriendsObject.SetActive(true);
			return;
		}

		foreach (InvitableFriend invitableFriend in invitableFriends) {
			// Each friend gets a new prefab row that is checked when selectAll is true, named
			// after the friend, inserted in name order under the chosen parent and added to the
			// matching list.
			GameObject playerItemInstance = Instantiate(playerItemPrefab);
			InviteFriendsDialogPlayerItem playerItemScript = playerItemInstance.GetComponent<InviteFriendsDialogPlayerItem>();
			playerItemScript.setReferences(this, invitableFriend);
			playerItemScript.setSelected(selectAll);

			playerItemInstance.name = "Item: " + playerItemScript.getPlayerName();

			addItemToTransform(
				playerItemScript,
				selectAll ? friendsSelected : friendsNotSelected);

			// select or not select based on the parameters
			(selectAll ? selectedItems : notSelectedItems).Add(playerItemScript);
		}

		updateControlButtons();
	}

	private void addItemToTransform(InviteFriendsDialogPlayerItem playerItemScript, Transform parentTransform) {
		// need to find the correct sibling index
		string newItemPlayerName = playerItemScript.getPlayerName();
		// Scans the parent's children in order and counts rows whose name sorts at or before the
		// new one. It stops at the first larger name or the first child without a row component.
		// For example, with Anna and Cara present, Bob gets index 1. String.CompareTo compares
		// using the current culture.
		int siblingIndex = 0;

		foreach (Transform item in parentTransform) {
			InviteFriendsDialogPlayerItem script = item.GetComponent<InviteFriendsDialogPlayerItem>();
			if (script == null) {
				// this is probably the Select All panel which we don't want to take into account
				break;
			}

			string itemPlayerName = script.getPlayerName();
			if (itemPlayerName.CompareTo(newItemPlayerName) > 0) {
				// found a place
				break;
			}

			++siblingIndex;
		}

		// assign the transform
		playerItemScript.transform.SetParent(parentTransform, false);
		playerItemScript.transform.SetSiblingIndex(siblingIndex);
	}

	private void RemoveItem(InviteFriendsDialogPlayerItem aPlayerItemScript) {
		// Only the GameObject is destroyed; callers remove the row from its list themselves.
		Destroy(aPlayerItemScript.gameObject);
	}

	private void updateItemsVisibilityByCurrentSearchText() {
		// filter the items not selected items list
		setItemsVisibilityByCurrentSearchText(notSelectedItems, notSelectedNotMatchingText);
		setItemsVisibilityByCurrentSearchText(selectedItems, selectedNotMatchingText);
	}

	private void setItemsVisibilityByCurrentSearchText(
		List<InviteFriendsDialogPlayerItem> items,
		Text notMatchingText) {

		// Counts the rows hidden by the search while toggling each row's visibility.
		int notMatching = 0;

		foreach (InviteFriendsDialogPlayerItem item in items) {
			bool shouldBeVisible = item.getPlayerName().ToLower().Contains(currentSearchText);
			item.gameObject.SetActive(shouldBeVisible);
			if (!shouldBeVisible) {
				++notMatching;
			}
		}

		if (notMatching > 0) {
			// The "+ " prefix appears only when some rows in the list still match. For example, 5
			// rows with 2 hidden give "  + 2 not matching the search", while 5 of 5 hidden give "
			// 5 not matching the search".
			notMatchingText.text = "  " + (notMatching < items.Count ? "+ " : string.Empty) + notMatching + " not matching the search";
			notMatchingText.gameObject.SetActive(true);
		} else {
			notMatchingText.gameObject.SetActive(false);
		}
	}

	private void updateControlButtons() {
		// check of there is anybody selected so we can enable/disable the Invite button
		bool inviteEnabled = selectedItems.Count > 0;
		inviteButtonEnabled.SetActive(inviteEnabled);
		inviteButtonDisabled.SetActive(!inviteEnabled);

		// disable the check box if everyone is selected. Also disable if no one is selected
		bool anyNotSelected = notSelectedItems.Count > 0;
		// The mark shows only when at least one row is selected and none are unselected, so an
		// empty dialog shows it unchecked.
		selectAllCheckBoxMark.SetActive(inviteEnabled && !anyNotSelected);
	}

	private void test() {
		// Builds 20 friends with ids "1" to "20" and random names from these arrays, then runs
		// Init with them preloaded and none selected.
		string[] randomFirstNames = new string[] { "Tester", "Player", "Guest", "Friend" };
		string[] randomLastNames = new string[] { "Orava", "Koala", "Jänis", "Hirvi" };
		List<InvitableFriend> tmpItems = new List<InvitableFriend>();
		for (int i=0; i<20; ++i) {
			InvitableFriend invitableFriend = new InvitableFriend();
			invitableFriend.id = string.Empty + (i+1);
			invitableFriend.name =
				randomFirstNames[UnityEngine.Random.Range(0, randomFirstNames.Length)] +
				" " +
				randomLastNames[UnityEngine.Random.Range(0, randomLastNames.Length)];
			tmpItems.Add(invitableFriend);
		}

		InviteFriendsDialogParameters test = new InviteFriendsDialogParameters(tmpItems, false);
		Init(test);
	}
}

/// <summary>
/// Carries the preloaded friend list, which may be null to request a fetch, and whether all rows
/// start selected.
/// </summary>
public class InviteFriendsDialogParameters : PokerDialogParameters {
	private List<InvitableFriend> invitableFriends;
	private bool initiallySelectAll;
	
	public InviteFriendsDialogParameters(List<InvitableFriend> invitableFriends, bool initiallySelectAll, Action<CloseReason> dialogClosedNotify=null) : base(dialogClosedNotify) {
		this.invitableFriends = invitableFriends;
		this.initiallySelectAll = initiallySelectAll;
	}

	public List<InvitableFriend> InvitableFriends {
		get { return invitableFriends; }
	}

	public bool InitiallySelectAll {
		get { return initiallySelectAll; }
	}
}
