/*
 * Phone variant of the own-player panel. The sidebar profile click does nothing here. Each public
 * action closes the mobile side menu and opens a browser or dialog, and some first send a UI
 * analytics event keyed by AnalyticsLocation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SELRANEX;

/// <summary>
/// Inherits the refresh, hold and count-up logic unchanged; only the click handling and the menu
/// actions differ.
/// </summary>
public class MiniPlayerInfoPhone : MiniPlayerInfo {
	
	public override void MiniInfoClicked() {
		//ignore on mobile for now
	}
	
	public void OpenFortuneBrowser() {
		// Opens the browser for the own player before closing the side menu, while the other
		// actions close the menu first.
		UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent (FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, _player);
		UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent (MobileSideMenuController.MobileSideMenuOpenStates.CLOSED);
	}
	
	public void InviteFacebookFriends() {
		UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent (MobileSideMenuController.MobileSideMenuOpenStates.CLOSED);
		
		InviteFriendsDialogParameters _invite_parameters = new InviteFriendsDialogParameters(null, true, null);
		
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.InviteFriends, _invite_parameters);
	}
	
	public void OpenBuddyRequests() {
		// Logs the click under this panel's location before closing the menu.
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { {AnalyticsLocation.ToString (), UIAnalyticsConfig.UIActionIDs.OpenBuddyRequestsClicked.ToString ()} });
		UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent (MobileSideMenuController.MobileSideMenuOpenStates.CLOSED);
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ClaimBuddies);
	}
	
	public void OpenRankingLists() {
		UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent (MobileSideMenuController.MobileSideMenuOpenStates.CLOSED);
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Leaderboard);
	}
	
	public void OpenWealthStatusDialog() {
		UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent(MobileSideMenuController.MobileSideMenuOpenStates.CLOSED);
		// The index is looked up from the own player's Score at the moment of the click.
		WealthStatusInfoParameters aWealthInfoParams = new WealthStatusInfoParameters(false, PokerIQLogic.Instance.FortuneModel.GetWealthIndex (_player.Score));
		DialogManager.ShowDialog (DialogUIControllerActual.DialogsAvailable.WealthStatusInfo, aWealthInfoParams);
	}
	
	public void OpenDailyChallengesDialog() {
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { {AnalyticsLocation.ToString (), UIAnalyticsConfig.UIActionIDs.OpenDailyChallengesClicked.ToString ()} });
		UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent (MobileSideMenuController.MobileSideMenuOpenStates.CLOSED);
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.DailyChallenges);
	}
	
	public void OpenPlayerProfile() {
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { {AnalyticsLocation.ToString (), UIAnalyticsConfig.UIActionIDs.OpenPlayerProfileClicked.ToString ()} });
		UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent (MobileSideMenuController.MobileSideMenuOpenStates.CLOSED);
		// The dialog's player is set statically before showing, and the show call passes no
		// parameters.
		PlayerProfileDialog.SetPlayer(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser ());
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.PlayerProfile, null);
	}
	
}
