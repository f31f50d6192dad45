/*
 * Congratulates the player on mastering a wealth status. Init takes the status index from
 * WealthStatusMasteredParameters and fills the subtitle, name, certificate text, ribbon and a
 * 5-star frame. The share checkbox starts checked, and the Facebook share runs at most once per
 * Init, started by print or close. ShareToFacebook asks for publish permission first and retries
 * after login.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WealthStatusMasteredDialog : AbstractPokerDialog
{
	/// <summary>
	/// Indexed by wealth status index (16 entries, 0-15); WealthStatusInfoDialog also reads it for
	/// mastered statuses.
	/// </summary>
	public static List<string> CertificateTexts = new List<string>(new string[16]
	{
		"You have successfully entered into a world of wealth and made it your new home.", "The risks you have taken on your path to fame and heavenly riches have paid off and you are ready to take the next daring step of your poker career.", "You have clearly worked hard to hone your skills towards perfection and your success has been noted. Guard your secrets well.", "You have earned the right to live life to the fullest and fuel all your dreams with your wealth. The Millionaires Club is proud to have you as a honorary member.", "With your hawk's eye and zen mind, you should experience no troubles in conquering also the next step on your path to blissful fame and glory.", "A player with your name and connections is worlds above any ordinary person. You will feel right at home on the next tier of mastering the art of poker.", "Both charismatic and capable of anticipating success, a person of your caliber has gathered quite a number of loyal admirers who are ready to follow your lead.", "It is a truth generally acknowledged that your advice weighs more than gold and your touch to any endeavor is sure to guarantee universal acclaim.", "To become an elite player takes tremendous effort and willpower. We are glad you could make it.", "Gold and glory comes natural to you but you can never be too rich or too famous", "With you in charge, the foundation of your business empire is solid as gold.", "Fortune has smiled upon you and made you rich beyond your dreams. Stay smart and on your path to eternal fame and glory.", "Watch the cards get divided and conquer your opponents, that is the way to heavenly riches.", "Winning is your second nature. If you see something you want, it is yours to take.", "Your word is a command everyone is compelled to listen and act upon. Enjoy your most privileged position.",
		"You have reached the absolute zenith of Wealth and fame, literally nothing is impossible for you to achieve."
	});

	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("UI Elements")]
	public TextMeshProUGUI Subtitle;

	public Text PlayerName;

	public Text Message;

	public GameObject ShareCheckmark;

	public WealthStatusRibbon WealthRibbon;

	public WealthStatusFrame WealthFrame;

	public WealthStatusFrameContent WealthFrameContent;

	private int _newWealthStatus;

	/// <summary>
	/// Sharing is on by default; a click on the checkbox opts out.
	/// </summary>
	private bool _shareChecked = true;

	/// <summary>
	/// Reset in Init; once set, later print or close clicks do not share again.
	/// </summary>
	private bool _shared;

	public override DialogUIControllerActual.DialogsAvailable DialogType => DialogUIControllerActual.DialogsAvailable.WealthStatusMastered;

	public void ShareCheckBoxClicked()
	{
		_shareChecked = !_shareChecked;
		ShareCheckmark.SetActive(_shareChecked);
	}

	public void PrintButtonClicked()
	{
		// The share check runs before printing; a later close does not share again.
		CheckShareCheckBox();
		// Opens the certificate page for the mastered status and the player's uppercased full name
		// in a new browser window through JavaScript in the hosting page.
		Application.ExternalEval("window.open(\"" + PokerMisc.GetWealthCertificateURL(_newWealthStatus, PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().FullName.ToUpper()) + "\")");
	}

	public void CloseButtonClicked()
	{
		CheckShareCheckBox();
		HideDialog();
	}

	private void CheckShareCheckBox()
	{
		if (_shareChecked && !_shared)
		{
			// Set before sharing, so even while a permission login is pending another print or
			// close starts no second share; the login callback calls ShareToFacebook directly.
			_shared = true;
			ShareToFacebook();
		}
	}

	private void ShareToFacebook()
	{
		if (!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions)))
		{
			PokerIQLogic.Instance.IQFront.facebookManager.LogInWithPublishPermissions(delegate
			{
				if (PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions)))
				{
					ShareToFacebook();
				}
			}, new string[] { PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions) });
			return;
		}
		string shareContext = PokerIQLogic.Instance.FortuneModel.WealthStatuses[_newWealthStatus].name.ToUpper();
		// Builds the same MASTERSTATUS_ context format as the info dialog: the uppercased status
		// name with non-letters removed.
		shareContext = "MASTERSTATUS_" + PokerMisc.RemoveNonAlphabetsFromString(shareContext);
		SELRANEX.Debug.Log("SHARE CONTEXT: " + shareContext);
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { 
		{
			AnalyticsLocation.ToString(),
			UIAnalyticsConfig.UIActionIDs.ShareWealthStatusMastered.ToString()
		} });
		PokerIQLogic.Instance.IQFront.facebookManager.PublishFeed(shareContext);
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);
		// A direct cast, so null parameters fail on the next line and any other parameter type
		// throws InvalidCastException.
		WealthStatusMasteredParameters wealthStatusMasteredParameters = (WealthStatusMasteredParameters)aParams;
		_newWealthStatus = wealthStatusMasteredParameters.NewWealthStatusIndex;
		_shared = false;
		Subtitle.text = "YOU MASTERED " + PokerIQLogic.Instance.FortuneModel.WealthStatuses[wealthStatusMasteredParameters.NewWealthStatusIndex].name.ToUpper();
		PlayerName.text = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().FullName.ToUpper();
		Message.text = CertificateTexts[wealthStatusMasteredParameters.NewWealthStatusIndex];
		WealthRibbon.InitWithIndex(wealthStatusMasteredParameters.NewWealthStatusIndex);
		WealthFrame.InitWithIndex(wealthStatusMasteredParameters.NewWealthStatusIndex, 5);
		WealthFrameContent.Init(wealthStatusMasteredParameters.NewWealthStatusIndex);
	}
}
