/*
 * Runs a three-page launcher dialog sequence that can offer the player a "new_user" gift. Init
 * must be called first: it stores the launcher and fade mask and subscribes to gift model changes.
 * When the gift list first arrives, the handler looks for a new-user gift, records its chip amount
 * and either enables page 2's continue button or, for new-players-only setups, starts or skips the
 * sequence. Each continue click calls StepForward, which raises a step counter from 1: step 2
 * shows page 2, step 3 shows page 3 if there is a gift, and step 4 or more requests gift
 * acceptance. A successful acceptance marks the dialogs done, while a failure rolls the step back
 * to 3 so the next click retries.
 */
using System.Collections.Generic;
using SELRANEX;
using UnityEngine;
using UnityEngine.UI;

public class LauncherDialogs : MonoBehaviour
{
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

	[Header("Settings")]
	public bool DialogsEnabled;
	public bool ForNewPlayersOnly;
	[Header("References")]
	public LauncherDialog LauncherDialog1;
	public LauncherDialog LauncherDialog2;
	public LauncherDialog LauncherDialog3;
	private Launcher _launcher;
	private RectTransform _fadeMask;

	/// <summary>
	/// Page 1 counts as step 1; StepForward increments before it branches, so the first click lands
	/// on step 2.
	/// </summary>
	private int _launcherDialogStep = 1;

	private bool _dialogsTriggered = false;
	private bool _dialogsDone = false;

	private bool _giftAvailable = false;
	private long _giftAmount = 0;

	/// <summary>
	/// Set once the gift list has been processed; until then page 2 cannot know whether a gift page
	/// follows.
	/// </summary>
	private bool _giftDataAvailable = false;
	private IQ.JSON.GiftInfo _gift;

	/////

	public bool DialogsTriggered
	{
		get
		{
			return _dialogsTriggered;
		}
		private set
		{
			_dialogsTriggered = value;
		}
	}

	public bool DialogsDone
	{
		get
		{
			return _dialogsDone;
		}
		private set
		{
			_dialogsDone = value;
		}
	}

	public bool GiftAvailable
	{
		get
		{
			return _giftAvailable;
		}
		private set
		{
			_giftAvailable = value;
		}
	}

	public long GiftAmount
	{
		get
		{
			return _giftAmount;
		}
		private set
		{
			_giftAmount = value;
		}
	}

	/////

	private void Awake()
	{
		if(LauncherDialog1 != null)
		{
			LauncherDialog1.gameObject.SetActive(false);
		}

		if(LauncherDialog2 != null)
		{
			LauncherDialog2.gameObject.SetActive(false);
		}

		if(LauncherDialog3 != null)
		{
			LauncherDialog3.gameObject.SetActive(false);
		}
	}

	/////

	public void TriggerLauncherDialogs()
	{
		// Repeat calls are no-ops, so page 1 is only ever activated once.
		if(_dialogsTriggered == true) return;
		_dialogsTriggered = true;
		LauncherDialog1.gameObject.SetActive(true);
	}

	public void AllowPlayerToProceed()
	{
		// Shows both continue buttons regardless of the current step or gift state.
		LauncherDialog2.ButtonContinue.SetActive(true);
		LauncherDialog3.ButtonContinue.SetActive(true);
	}

	///

	public void StepForward()
	{
		_launcherDialogStep++;

		if(_launcherDialogStep == 2)
		{
			LauncherDialog1.gameObject.SetActive(false);
			LauncherDialog2.gameObject.SetActive(true);

			// Without gift data the continue button is hidden; HandleGiftModelChangedEvent turns
			// it back on if the player is still on step 2. With data and a gift, the button keeps
			// its current state.
			if(_giftDataAvailable == false)
			{
				LauncherDialog2.ButtonContinue.SetActive(false);
			}
			else
			{
				if(_giftAvailable == false)
				{
					LauncherDialog2.ButtonContinue.SetActive(_launcher.LauncherReadyForLobby);
				}
			}
		}
		else if(_launcherDialogStep == 3)
		{
			// With no gift, the sequence ends here: page 2 stays visible with its continue hidden
			// and DialogsDone becomes true.
			if(_giftAvailable == true)
			{
				LauncherDialog2.gameObject.SetActive(false);
				LauncherDialog3.gameObject.SetActive(true);
				LauncherDialog3.ButtonContinue.SetActive(true);

				// The button is shown and then hidden again while the launcher is not ready for
				// the lobby; AllowPlayerToProceed shows it later.
				if(_launcher.LauncherReadyForLobby == false)
				{
					LauncherDialog3.ButtonContinue.SetActive(false);
				}
			}
			else
			{
				LauncherDialog2.ButtonContinue.SetActive(false);
				_dialogsDone = true;
			}
		}
		else if (_launcherDialogStep >= 4)
		{
			// Hiding continue prevents a second accept request while one is pending; the failure
			// handler shows it again.
			LauncherDialog3.ButtonContinue.SetActive(false);
			
			SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>() { { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.ClaimGiftClicked.ToString() } });

			// Handlers are attached for each request and detached in both result handlers, so a
			// retry never adds a duplicate subscription.
			PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent += HandleAcceptGiftFailedEvent;
			PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent += HandleAcceptGiftSuccessEvent;
			PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGift(_gift.id);
		}
	}

	///////

	private void HandleGiftModelChangedEvent(IQ.GiftModel.KeyType aKeyType)
	{
		// Only GiftList changes matter, and the handler unsubscribes on the first one, so the gift
		// list is read once.
		if(aKeyType != IQ.GiftModel.KeyType.GiftList) return;
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;

		for(int i = 0; i < PokerIQLogic.Instance.IQFront.giftModel.gifts.Count; i++)
		{
			// The first gift of type "new_user" wins; the loop breaks after filling page 3's
			// amount text.
			if(PokerIQLogic.Instance.IQFront.giftModel.gifts[i].type == "new_user")
			{
				_giftAvailable = true;
				_gift = PokerIQLogic.Instance.IQFront.giftModel.gifts[i];
				_giftAmount = PokerBundleManager.Instance.GetBundleChips(PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(_gift.bundle.label), false);
				LauncherDialog3.GiftAmount.text =  PokerMisc.FormatChipAmountWithDollarSign(_giftAmount);
				break;
			}
		}

		_giftDataAvailable = true;

		// If the player is already waiting on page 2, continue is enabled at once when there is a
		// gift, otherwise only once the launcher is ready for the lobby.
		if(_launcherDialogStep == 2)
		{
			if(_giftAvailable == true)
			{
				LauncherDialog2.ButtonContinue.SetActive(true);
			}
			else
			{
				LauncherDialog2.ButtonContinue.SetActive(_launcher.LauncherReadyForLobby);
			}
		}
		else if(_dialogsTriggered == false && ForNewPlayersOnly == true)
		{
			if(GiftAvailable == true)
			{
				TriggerLauncherDialogs();
			}
			else
			{
				DialogsDone = true;
			}
		}
	}

	///////

	private void HandleAcceptGiftSuccessEvent(IQ.JSON.IQAcceptGiftResponse aResponse)
	{
		PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent -= HandleAcceptGiftFailedEvent;
		PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent -= HandleAcceptGiftSuccessEvent;
		_dialogsDone = true;
		// Requests a fresh gift list with 86400 and the own user's id after the gift is accepted.
		PokerIQLogic.Instance.IQFront.giftListController.RequestGiftList(86400, PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);
	}

	private void HandleAcceptGiftFailedEvent()
	{
		PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent -= HandleAcceptGiftFailedEvent;
		PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent -= HandleAcceptGiftSuccessEvent;
		// Resetting to 3 means the next StepForward increments to 4 and re-enters the accept
		// branch as a retry.
		_launcherDialogStep = 3;
		LauncherDialog3.ButtonContinue.SetActive(true);
	}

	///////

	public void Init(Launcher aLauncher, RectTransform aFadeMask)
	{
		_launcher = aLauncher;
		_fadeMask = aFadeMask;

		// The fade mask stops taking raycasts, so it no longer blocks clicks on the dialogs.
		_fadeMask.GetComponent<Image>().raycastTarget = false;

		// Gift list changes are only noticed after this subscription, so Init has to run before
		// the gift list arrives.
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent += HandleGiftModelChangedEvent;
	}
}
