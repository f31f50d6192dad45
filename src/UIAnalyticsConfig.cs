using System;
/// <summary>
/// Static helper class to keep track of locationIDs and InfoAboutActionIDs used in logging events with the UIAnalyticsTracker
/// </summary>
public class UIAnalyticsConfig
{	
	/// <summary>
	/// Event name shared by all UI analytics events; the enums below tell where and what.
	/// </summary>
	public const string UIEventID = "UIEvent";
	
	///<summary>
	/// IDs for the places an analytics event can occur.
	///</summary>
	public enum UILocationIDs {
		/// <summary>
		/// Explicit values, so renaming is safe but renumbering changes what gets logged.
		/// </summary>
		Header = 0,
		Leaderboard = 1,
		PlayerProfile = 2,
		PlayerMiniInfo = 3,
		ShopDialog = 4,
		ClaimGiftsDialog = 5,
		SendGiftsDialog = 6,
		Launcher = 7,
		WealthStatusInfoDialog = 8,
		OnAir = 9,
		WealthiesPlayerDialog = 10,
		WealthStatusAchievedDialog = 11,
		WealthStatusMasteredDialog = 12,
		Table = 13,
		ClaimBuddiesDialog = 14,
		SideBarRight = 15,
		BuddyList = 16,
		RateGameDialog = 17
	}
	
	///<summary>
	/// Action IDs used to identify the action the user took to generate an event of interest. For example, if an event of interest
	/// depended on a user pressing a button on the ChallengeWidget, this could be used to differentiate between one where they
	/// had accepted the challenge and one where they had declined it.
	/// 
	/// These will be included in the key:value pair of the UIEvent to provide additional information on the specific type of
	/// action that took place
	/// </summary>
	public enum UIActionIDs 
	{
		/// <summary>
		/// Only the first value is fixed; the rest count up by one, so new entries belong at the
		/// end to keep existing numbers stable.
		/// </summary>
		SendGiftClicked = 0,
		ClaimGiftClicked,
		AddFriendClicked,
		InviteToGameClicked,
		JoinGameClicked,
		WealthInfoClicked,
		FortuneBrowserClicked,
		PrintWealthCertificateClicked,
		ShareWealthiestInCity,
		ShareWealthStatusAchieved,
		ShareWealthStatusMastered,
		CongratulateFriendOnFortune,
		OpenPlayerProfileClicked,
		ClaimAllGiftsClicked,
		OpenBuddyRequestsClicked,
		AcceptBuddyRequestClicked,
		DeclineBuddyRequestClicked,
		AcceptAllBuddyRequestsClicked,
		DeclineAllBuddyRequestsClicked,
		ShowHandClicked,
		OpenDailyChallengesClicked,
		OpenSocialDialogClicked,
		InviteAllToGameClicked,
		NeverRateGameClicked,
		NotNowRateGameClicked,
		RateGameClicked
	}

}
