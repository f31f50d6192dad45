/*
 * Announces a player as the wealthiest in their city. Init takes the player from
 * WealthiestPlayerParameters, shows the first comma-separated part of their city or a fallback,
 * loads the avatar, and picks the avatar frame sprite by wealth tier. Sharing asks for Facebook
 * publish permission when it is missing and retries after login, then sends analytics, publishes
 * and closes the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class WealthiestPlayerDialog : AbstractPokerDialog
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("UI Elements")]
	public TextMeshProUGUI Subtitle;

	public Image PlayerAvatar;

	public Image AvatarFrame;

	private IQ.Player _player;

	public override DialogUIControllerActual.DialogsAvailable DialogType => DialogUIControllerActual.DialogsAvailable.WealthiestPlayer;

	public void CloseButtonClicked()
	{
		HideDialog();
	}

	public void ShareButtonClicked()
	{
		if (!PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions)))
		{
			PokerIQLogic.Instance.IQFront.facebookManager.LogInWithPublishPermissions(delegate
			{
				if (PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions)))
				{
					ShareButtonClicked();
				}
			}, new string[] { PokerMisc.EnumToString(IQ.FacebookManager.FacebookWritePermissions.publish_actions) });
			// If the permission is still missing after login, nothing is shared and the dialog
			// stays open.
			return;
		}
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { 
		{
			AnalyticsLocation.ToString(),
			UIAnalyticsConfig.UIActionIDs.ShareWealthiestInCity.ToString()
		} });
		PokerIQLogic.Instance.IQFront.facebookManager.PublishFeed("WEALTHIEST_IN_CITY");
		HideDialog();
	}

	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);
		WealthiestPlayerParameters wealthiestPlayerParameters = (WealthiestPlayerParameters)aParams;
		_player = wealthiestPlayerParameters.Player;
		// Used when the city is null or empty; otherwise "Springfield, USA" becomes "SPRINGFIELD".
		string place = "IN YOUR NEIGHBOURHOOD";
		if (!string.IsNullOrEmpty(_player.city))
		{
			string[] cityParts = _player.city.Split(',');
			place = cityParts[0];
		}
		Subtitle.text = place.ToUpper();
		ProfilePictureCache.Instance.LoadProfilePictureToImage(_player, PlayerAvatar);
		// The path ends in the player's wealth index, so index 3 gives
		// "Wealth/AvatarFrameWealthTier3"; a missing resource loads as null, which tests false,
		// and the frame keeps its current sprite.
		string framePath = "Wealth/AvatarFrameWealthTier" + PokerIQLogic.Instance.FortuneModel.GetWealthIndex(_player.Score);
		if ((bool)Resources.Load(framePath))
		{
			AvatarFrame.sprite = Resources.Load(framePath, typeof(Sprite)) as Sprite;
		}
	}
}
