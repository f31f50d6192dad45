/*
 * Asks the player to rate the game: each of the three buttons sends a UI analytics event tagged
 * with AnalyticsLocation, then hides the dialog. Never and Rate also store a rated flag under
 * RATE_GAME_KEY, while Not Now leaves it unset. Init has an empty body and does not call
 * base.Init.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks the user to rate the game
/// </summary>
public class RateGameDialog : AbstractPokerDialog
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	public const string RATE_GAME_KEY = "GameRated";
	public const int RATE_GAME_HAND_LIMIT = 50;

	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get
		{
			return DialogUIControllerActual.DialogsAvailable.RateGame;
		}
	}

	public void NeverButtonClicked()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() {
			{AnalyticsLocation.ToString(),UIAnalyticsConfig.UIActionIDs.NeverRateGameClicked.ToString()}
		});
		SetGameRated();
		HideDialog();
	}

	public void NotNowButtonClicked()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() {
			{AnalyticsLocation.ToString(),UIAnalyticsConfig.UIActionIDs.NotNowRateGameClicked.ToString()}
		});
		HideDialog();
	}

	public void RateButtonClicked()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() {
			{AnalyticsLocation.ToString(),UIAnalyticsConfig.UIActionIDs.RateGameClicked.ToString()}
		});
		Application.OpenURL("market://details?id=com.sydetix.pokerfortunes");
		SetGameRated();
		HideDialog();
	}

	private void SetGameRated()
	{
		// Writes 1 and saves at once, so the flag reaches disk even if the app quits before prefs
		// are otherwise saved.
		PlayerPrefs.SetInt(RATE_GAME_KEY, 1);
		PlayerPrefs.Save();
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
	}
}
