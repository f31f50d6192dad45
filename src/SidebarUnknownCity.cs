/*
 * Shows either the unknown-city panel or a prompt to grant the Facebook location permission,
 * depending on whether that permission is held. The login button requests the permission. On
 * success it subscribes to the players model and asks for the own user's data again. When that
 * user changes, it unsubscribes, refreshes the city leaderboard or the phone leaderboard dialog,
 * and re-checks the permission.
 */
using Facebook.Unity;
using UnityEngine;
using System.Linq;
using IQ;

public class SidebarUnknownCity : MonoBehaviour
{
	[Header("UI Items")]
	public GameObject UnknownCity;
	public GameObject MissingCityPermission;
	public GameObject LoginWithCityButton;

	void Awake()
	{
		CheckUserCityPermission();
	}
	
	public void LoginWithCityClicked()
	{
		PokerIQLogic.Instance.IQFront.facebookManager.LogInWithReadPermissions(HandleFBLoginReady, 
			new string[] { PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_location) });
	}
	
	/// <summary>
	/// The result object is not inspected; success is judged by the granted permission list, so a
	/// declined request leaves the panels as they were.
	/// </summary>
	private void HandleFBLoginReady(ILoginResult aResult)
	{
		if(PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(
			PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_location)))
		{
			PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandlePlayersModelChangedEvent;
			PokerIQLogic.Instance.IQFront.userController.User(new System.Collections.Generic.List<int>() { PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id }, false);
		}
	}
	
	private void HandlePlayersModelChangedEvent(PlayersModel.KeyType changedKey)
	{
		if(changedKey == PlayersModel.KeyType.ownUser)
		{
			// Unsubscribes on the first own-user change, so this handler runs once per successful
			// login.
			PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandlePlayersModelChangedEvent;
			
			if(MasterUIController.Device == MasterUIController.Devices.WEBGL)
			{
				// The trailing true is the forced flag, which bypasses the sidebar's lock and
				// toggle checks and reloads the city leaderboard.
				UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.CITYLEADERBOARD, null, true);
			}
			else if(MasterUIController.Device == MasterUIController.Devices.PHONE)
			{
				if(DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.Leaderboard)
				{
					// The cast is guarded by the dialog-type check just above.
					LeaderboardDialog currentDialog = (LeaderboardDialog) (DialogManager.CurrentDialog);
					currentDialog.ActiveNavigationToggle();
				}
			}
			
			CheckUserCityPermission();
		}
	}
	
	
	/// <summary>
	/// Exactly one of the two panels is active after each check.
	/// </summary>
	private void CheckUserCityPermission()
	{
		UnknownCity.SetActive(PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(
			PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_location)));
		
		MissingCityPermission.SetActive(!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(
			PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_location)));
	}
}
