using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using IQ;
using Facebook.Unity;

// Wealth status achieved dialog class for the wealth status achieved dialog

public class WealthStatusAchievedDialog : AbstractPokerDialog
{
	// METHODS
	public static List<string> CertificateTexts = new List<string>()
	{
		// 5%
		"Play to win CASH and FORTUNES to achieve a WEALTH STATUS that will get you noticed - and rewarded! MASTER your skills by earning all five stars of a Wealth Status.",
		
		// 10%
		"You’re not here to be average, you’re here to get rich and famous! Hungry for wealth, your journey has now begun.",
		
		// 15%
		"You started small but have reached impressive wealth in a short time. Why stop now? You’re just getting started.",
		
		// 20%
		"You have been accepted into the Millionaires Club! Finally, your dreams are about to come true.",
		
		// 25%
		"Your strategic eye and creative mind have made you \"the Da Vinci of Poker\".",
		
		// 30%
		"World-renowned and talented, you find every door always open to a person your class.",
		
		// 35%
		"Your skill to read people and anticipate possible outcomes is world famous.",
		
		// 40%
		"The lifestyle you have justly earned has everyone dreaming of being you.",
		
		// 45%
		"Your endeavors stand above your competitors while you stand on a mountain of cash.",
		
		// 50%
		"You can read the financial markets like a road map. Every turn brings you more wealth.",
		
		// 55%
		"Your iron will moves mountains and sets the example for market leaders around the world.",
		
		// 60%
		"Your collection of riches is the envy of all and your status well deserved.",
		
		// 65%
		"Finance, the stock market... it's all just a game for you. And you are winning.",
		
		// 70%
		"Victory after victory, you have ended on top where life is sweet and success a bliss.",
		
		// 75%
		"Only few can boast a greater success than you. Wealth is what defines you and you have it in abundance.",
		
		// 80%
		"Pools of champagne, all you could ever wish, is yours. The world is your oyster."
	};

	// Interface methods
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get {return DialogUIControllerActual.DialogsAvailable.WealthStatusAchieved; }
	}

	// Event Handler methods
	public void ShareCheckBoxClicked()
	{
		// Toggle the share flag
		_shareChecked = !_shareChecked;
		
		// Show the check mark according to the flag
		ShareCheckmark.SetActive (_shareChecked);
	}

	/// <summary>
	/// The claim button is hidden before the request is sent, so a second click cannot send a
	/// second claim.
	/// </summary>
	public void ClaimButtonClicked()
	{
		if (_shareChecked)
		{
			ShareToFacebook();
		}
		
		// disable claim button
		ClaimButton.SetActive (false);

		// Handle claiming
		PokerIQLogic.Instance.CommonController.WealthStatusRewardClaimedEvent += HandleWealthStatusRewardClaimedEvent;
		// The handler is added before the claim call, so a result that comes back at once still
		// reaches it.
		PokerIQLogic.Instance.CommonController.ClaimWealthStatusReward ();
	}
	
	// Share to Facebook
	private void ShareToFacebook()
	{
		// Check for permissions and login, if not yet.
		if (!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(FacebookManager.FacebookWritePermissions.publish_actions.EnumToString()))
		{
			// No permissions - we must request write permissions!
			PokerIQLogic.Instance.IQFront.facebookManager.LogInWithPublishPermissions((result) =>
			{
				// Decision on Login/Write decision made
				if (!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(FacebookManager.FacebookWritePermissions.publish_actions.EnumToString()))
				{
					// Probably the player didn't grant the required permissions
					return;
				}
				
				// All right, that was successful, we can continue sharing
				ShareToFacebook();
			}, new[] { FacebookManager.FacebookWritePermissions.publish_actions.EnumToString() });
			
			// Bail!
			return;
		}
		
		// Get the Wealth Status name and build the share context from it
		string wealthStatusName = PokerIQLogic.Instance.FortuneModel.WealthStatuses[_newWealthStatus].name.ToUpper ();
		// The share context becomes "NEWSTATUS_" followed by the upper-cased name with everything
		// but letters removed.
		wealthStatusName = ("NEWSTATUS_" + PokerMisc.RemoveNonAlphabetsFromString (wealthStatusName));
		
		SELRANEX.Debug.Log("SHARE CONTEXT: " + wealthStatusName, SELRANEX.Debug.cat.API);
		
		// Analytics - facebook share click
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>(){{ AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.ShareWealthStatusAchieved.ToString() }});
		
		// Share on Facebook
		PokerIQLogic.Instance.IQFront.facebookManager.PublishFeed(wealthStatusName);
	}

	/// <summary>
	/// The dialog closes only after the claim finishes, through DismissDialog in the claim handler.
	/// </summary>
	public void CloseButtonClicked()
	{
		// Reward must be claimed, don't close ever!
	}

	/// <summary>
	/// The handler removes itself first, so each claim is handled only once.
	/// </summary>
	public void HandleWealthStatusRewardClaimedEvent(bool aSuccess, long aReward)
	{
		// Disconnect handler
		PokerIQLogic.Instance.CommonController.WealthStatusRewardClaimedEvent -= HandleWealthStatusRewardClaimedEvent;
		
		// Only do stuff when success
		if (!aSuccess)
		{
			// On failure, we can just close the dialog!
			DismissDialog();
		}
		else
		{
			// Show claim chips lots
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ClaimChipsAnimation, new ClaimChipsAnimationParameters(aReward));

			// Close self
			DismissDialog ();
		}
	}

	// Overridden methods
	public override void HideDialog()
	{
		// Do not hide via escape tap, backplane tap etc.
		// Reward must be claimed, don't close ever!
	}

	// Called when the dialog is being initialised with parameters
	public override void Init(PokerDialogParameters aParams = null)
	{
		// Call the parent virtual method at the start of our own code
		base.Init(aParams);
		
		// aParams must be a WealthStatusAchievedParameters; a null or different type fails at this
		// cast.
		_newWealthStatus = ((WealthStatusAchievedParameters)aParams).NewWealthStatusIndex;
		
		// Message
		// Certificate
		Message.text = CertificateTexts[((WealthStatusAchievedParameters)aParams).NewWealthStatusIndex] + "\n\n";
		
		// Rewards
		Message.text += "Enjoy your reward of " + PokerMisc.FormatChipAmountWithDollarSign (PokerIQLogic.Instance.FortuneModel.GetWealthStatusReward (((WealthStatusAchievedParameters)aParams).NewWealthStatusIndex)) + "!";
		
		// Init (background will be init'ed from wealth status)
		WealthBackground.Init(((WealthStatusAchievedParameters)aParams).NewWealthStatusIndex);
		WealthRibbon.InitWithIndex (((WealthStatusAchievedParameters)aParams).NewWealthStatusIndex);
		WealthFrame.InitWithIndex (((WealthStatusAchievedParameters)aParams).NewWealthStatusIndex, 1);
		WealthFrameContent.Init (((WealthStatusAchievedParameters)aParams).NewWealthStatusIndex);
	}
	
	// PROPERTIES
	// INTERFACE
	// UI Analytics settings
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;
	
	// UI ELEMENTS
	[Header("UI Elements")]
	public WealthStatusBackground WealthBackground;
	public WealthStatusRibbon WealthRibbon;
	public WealthStatusFrame WealthFrame;
	public WealthStatusFrameContent WealthFrameContent;
	public Text Message;
	public GameObject ShareCheckmark;
	public GameObject ClaimButton;

	// PRIVATE
	private int _newWealthStatus;		// The new Wealth Status we achieved
	
	private bool _shareChecked = true;	// Shall we share this wealth status achievement via Facebook?
}
