/*
 * On a shop click, reports the seconds since the lobby was ready as a tracking event when the
 * lobby flags a first-time user, then opens the shop dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using SELRANEX;

public class HeaderStore : MonoBehaviour
{
	public void ShopButtonClicked()
	{
		if (LobbyUIController.interestedOfFirstEvent)
		{
			float seconds = (float)(System.DateTime.UtcNow - LobbyUIController.lobbyReadyTime).TotalSeconds;
			SELRANEX.Debug.Log("FirstTimeLobbyUser: Clicked shop (" + seconds + ")", SELRANEX.Debug.cat.TRACKING);
			Dictionary<string, object> trackingParameterStats = new Dictionary<string, object>();
			trackingParameterStats.Add("seconds_since_entering_lobby", seconds);
			SELRANEXAnalytics.SendEventAll("FirstTimeLobbyUser_Shop", trackingParameterStats);
		}
		// The shop dialog opens whether or not the tracking event was sent.
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop);
	}
}
