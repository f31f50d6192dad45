/*
 * One friend row in the invite dialog: it stores its owning dialog and friend data, shows the name
 * and a checkmark, and forwards clicks to the dialog, which moves it between lists.
 */
using IQ;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendsDialogPlayerItem : MonoBehaviour {

	public Text playerName;
	public GameObject selectedMark;
	private InviteFriendsDialog inviteDialog;
	private InvitableFriend invitableFriend;

	public void setReferences(
		InviteFriendsDialog inviteDialog,
		InvitableFriend invitableFriend) {
		this.inviteDialog = inviteDialog;
		this.invitableFriend = invitableFriend;
		playerName.text = invitableFriend.name;
		// Rows start unchecked; callers set the real state afterwards.
		setSelected(false);
	}

	public string getPlayerName() {
		return invitableFriend.name;
	}

	public InvitableFriend getInvitableFriend() {
		return invitableFriend;
	}

	public void setSelected(bool selected) {
		selectedMark.SetActive(selected);
	}

	public void onClicked() {
		inviteDialog.itemClicked(this);
	}
}
