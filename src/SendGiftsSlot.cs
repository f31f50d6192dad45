using UnityEngine;
using UnityEngine.UI;

public class SendGiftsSlot : MonoBehaviour
{
	[Header("UI Elements")]
	public Text PlayerName;
	public GameObject CheckMark;

	private SendGiftsDialog _sendGiftsDialog;
	private int _userID;
	private string _userName;

	/// <summary>
	/// Event received when this slot is tapped.
	/// </summary>
	public void SlotClicked()
	{
		// Throws if Init was never called, since the dialog reference is still null.
		_sendGiftsDialog.ItemClicked(this);
	}

	public string GetFriendName()
	{
		return _userName;
	}

	public int GetFriendID()
	{
		return _userID;
	}

	public void SetSelected(bool aSelected)
	{
		CheckMark.SetActive(aSelected);
	}

	/// <summary>
	/// Initializes the display of this slot based on the parameters.
	/// </summary>
	/// <param name="aSendGiftsDialog">Dialog that this belongs to.</param>
	/// <param name="aUserID">Player ID of this profile.</param>
	/// <param name="aUserName">Display name.</param>
	public void Init(SendGiftsDialog aSendGiftsDialog, int aUserID, string aUserName)
	{
		// Keeps the owning dialog so SlotClicked can hand this slot back to it.
		_sendGiftsDialog = aSendGiftsDialog;
		_userID = aUserID;
		_userName = aUserName;

		PlayerName.text = _userName;
		// A new slot starts unchecked; the dialog calls SetSelected afterwards when it places the
		// slot in the selected list.
		SetSelected(false);
	}
}
