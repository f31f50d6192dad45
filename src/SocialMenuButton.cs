/*
 * Shows an alert badge on the social menu button while buddy requests or gifts are pending, and
 * opens the social dialog with an analytics event when clicked. Each handler turns the badge on
 * for its own model. It turns the badge off only when the other model is empty as well.
 */
using UnityEngine;
using IQ;
using SELRANEX;
using System.Collections.Generic;

public class SocialMenuButton : MonoBehaviour
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;
	private GameObject Alert;

	void Start()
	{
		// Requires a child named Alert; otherwise FindChild returns null and the .gameObject
		// access throws.
		Alert = transform.FindChild("Alert").gameObject;

		// The badge is refreshed only by these events, not in Start, so it keeps its initial state
		// until one of them fires.
		PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent += HandleBuddyRequestsUpdatedEvent;
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent += HandleGiftModelChangedEvent;
	}

	private void HandleGiftModelChangedEvent(GiftModel.KeyType aKeyType)
	{
		// Other gift-model keys leave the badge unchanged.
		if (aKeyType == GiftModel.KeyType.GiftList)
		{
			if (PokerIQLogic.Instance.IQFront.giftModel.gifts.Count > 0)
			{
				Alert.gameObject.SetActive(true);
			}
			else if (PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count == 0)
			{
				Alert.gameObject.SetActive(false);
			}
		}
	}

	void HandleBuddyRequestsUpdatedEvent()
	{
		if (PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count > 0)
		{
			Alert.gameObject.SetActive(true);
		}
		else if (PokerIQLogic.Instance.IQFront.giftModel.gifts.Count == 0)
		{
			Alert.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent -= HandleBuddyRequestsUpdatedEvent;
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;
	}
	
	public void OpenSocialMenu()
	{
		// The event payload maps this button's location ID to the click action ID.
		SELRANEXAnalytics.SendEventAll(
			"UIEvent",
			new Dictionary<string, object>()
			{
				{ AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.OpenSocialDialogClicked.ToString() }
			},
			false
		);
		
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.SocialMenu, null);
	}
}
