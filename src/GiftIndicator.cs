using UnityEngine;
using IQ;
using SELRANEX;

/// <summary>
/// Shows an alert when unclaimed gifts exist, or when the configured free product can be claimed.
/// The free-product timer counts whole seconds using Update.
/// </summary>
public class GiftIndicator : MonoBehaviour
{
	[Header("Settings")]
	public FreeProduct.FreeProductTypes FreeProductType;

	[Header("UI Elements")]
	public GameObject GiftIcon;

	[Header("References")]
	public Animator AlertAnimator;

	// Private vars
	private bool _freeProductAvailableForClaiming = false;
	private FreeProduct _freeProduct = null;
	private float _timeUpdate = 0.0f;
	private int _timeUntilChipReward = 0;

	private void Start()
	{
		Init();
	}

	private void Update()
	{
		// A value of 0 or less means no countdown is running.
		if (_timeUpdate <= 0.0f) { return; }

		_timeUpdate -= Time.deltaTime;

		if (_timeUpdate <= 0.0f)
		{
			UpdateTimer();
		}
	}

	/// <summary>
	/// Event handler for when gift list is available; if list contains gifts, then show AlertAnimator to invite the user to see Shop showing the GIFTS
	/// </summary>
	/// <param name="aKeytype"></param>
	private void HandleGiftModelChangedEvent(GiftModel.KeyType aKeytype)
	{
		if (aKeytype != GiftModel.KeyType.GiftList) { return; }

		if (PokerIQLogic.Instance.IQFront.giftModel.gifts != null && PokerIQLogic.Instance.IQFront.giftModel.gifts.Count > 0)
		{
			SELRANEX.Debug.LogFormat("GiftIndicator::HandleGiftModelChangedEvent: Player has unclaimed Gifts available ({0}), showing alert.", SELRANEX.Debug.cat.INIT, PokerIQLogic.Instance.IQFront.giftModel.gifts.Count);
			ConfigureIndicator(true);
		}
		else
		{
			SELRANEX.Debug.LogFormat("GiftIndicator::HandleGiftModelChangedEvent: Player has no unclaimed Gifts available, hiding alert.", SELRANEX.Debug.cat.INIT);
			ConfigureIndicator(false);
		}
	}

	/// <summary>
	/// Event handler for when free products (CCP freebies) are updated
	/// </summary>
	private void HandleFortuneModelChangedEvent()
	{
		// Keeps listening until the product list arrives; after that it unsubscribes so the
		// one-time setup runs only once.
		if (PokerIQLogic.Instance.FortuneModel.FreeProducts == null || PokerIQLogic.Instance.FortuneModel.FreeProducts.Count == 0) { return; }

		PokerIQLogic.Instance.FortuneModel.ChangedEvent -= HandleFortuneModelChangedEvent;

		// With duplicate types the last match wins.
		for (int i = 0; i < PokerIQLogic.Instance.FortuneModel.FreeProducts.Count; i++)
		{
			if (PokerIQLogic.Instance.FortuneModel.FreeProducts[i].Type == FreeProductType)
			{
				_freeProduct = PokerIQLogic.Instance.FortuneModel.FreeProducts[i];
			}
		}

		if (_freeProduct == null)
		{
			SELRANEX.Debug.LogErrorFormat("GiftIndicator::HandleFortuneModelChangedEvent: Could not find FreeProduct data for '{0}'! Store tab will not react to availability!", SELRANEX.Debug.cat.INIT, FreeProductType);
			return;
		}

		// Get free cash availability for claiming
		_freeProductAvailableForClaiming = (_freeProduct.NextSpawnTimeStamp <= System.DateTime.Now.Ticks);

		// If Free Cash can be claimed right now
		ConfigureIndicator(_freeProductAvailableForClaiming);

		if (!_freeProductAvailableForClaiming)
		{
			// Round the timer up and add one extra second
			StartTimer(Mathf.CeilToInt((_freeProduct.NextSpawnTimeStamp - System.DateTime.Now.Ticks) / 1e+7f) + 1);
		}

		// Register to new events
		PokerIQLogic.Instance.CommonController.BuyFreeProductSuccessEvent += FreeProductClaimSucceeded;
		PokerIQLogic.Instance.CommonController.BuyFreeProductFailedEvent += FreeProductClaimFailed;
	}

	/// <summary>
	/// Event handler for successful free product claim
	/// </summary>
	/// <param name="aProductID"></param>
	/// <param name="aChipsAdded"></param>
	/// <param name="aGoldAdded"></param>
	/// <param name="aWaitSecondsLeft"></param>
	private void FreeProductClaimSucceeded(int aProductID, long aChipsAdded, int aGoldAdded, int aWaitSecondsLeft)
	{
		// A claim of another free product type leaves this indicator as it is.
		if (aProductID != _freeProduct.ID) { return; }

		SELRANEX.Debug.LogFormat("GiftIndicator::FreeProductClaimSucceeded: Player claimed Free Cash Product successfully.", SELRANEX.Debug.cat.INIT);

		StartTimer(aWaitSecondsLeft);
	}

	/// <summary>
	/// Event handler for free product claim failing
	/// </summary>
	/// <param name="aProductID"></param>
	/// <param name="aReason"></param>
	/// <param name="aWaitSecondsLeft"></param>
	private void FreeProductClaimFailed(int aProductID, string aReason, int aWaitSecondsLeft)
	{
		// A claim of another free product type leaves this indicator as it is.
		if (aProductID != _freeProduct.ID) { return; }

		SELRANEX.Debug.LogFormat("GiftIndicator::FreeProductClaimSucceeded: Player failed to claim Free Cash Product.", SELRANEX.Debug.cat.INIT);

		StartTimer(aWaitSecondsLeft);
	}

	#region Timer methods

	/// <summary>
	/// Method that handles showing the alert and starting off the timer based on the timestamp from CCP, or
	/// starting off the timer based on received time left for free product claim 
	/// </summary>
	/// <param name="aTimeLeft"></param>
	private void StartTimer(int aTimeLeft)
	{
		if (aTimeLeft <= 0) // Free Cash is available
		{
			SELRANEX.Debug.LogFormat("GiftIndicator::StartTimer: Player has unclaimed Free Cash Product available, showing alert.", SELRANEX.Debug.cat.INIT);

			_freeProductAvailableForClaiming = true;
			ConfigureIndicator(true);
			_timeUntilChipReward = 0;
		}
		else // Free Product has to wait more time
		{
			SELRANEX.Debug.LogFormat("GiftIndicator::StartTimer: Player has no unclaimed Free Cash Product available, hiding alert.", SELRANEX.Debug.cat.INIT);

			_freeProductAvailableForClaiming = false;
			ConfigureIndicator(false);

			_timeUntilChipReward = aTimeLeft;
			// Visual-only forces one decrement now so the countdown starts on this frame; each
			// later step comes one second apart.
			UpdateTimer(true);
		}
	}

	/// <summary>
	/// Method that handles updating timer in visual sense and to keep the track of the timer 
	/// </summary>
	/// <param name="aVisualOnly"></param>
	private void UpdateTimer(bool aVisualOnly = false)
	{
		// Decrements once per second until it reaches 0. The next expiry after that raises the
		// alert and stops the countdown.
		if (_timeUntilChipReward > 0 || aVisualOnly)
		{
			_timeUntilChipReward -= 1;
			_timeUpdate = 1.0f;
		}
		else
		{
			// Show Alert to inform that free product is available
			ConfigureIndicator(true);
			_timeUpdate = 0.0f;
		}
	}

	#endregion

	/// <summary>
	/// Method for configuring GiftIndicatior's visual state
	/// </summary>
	/// <param name="aAlert"></param>
	private void ConfigureIndicator(bool aAlert)
	{
		// While a claim is pending, hide requests are overridden, so the alert can only be cleared
		// by StartTimer or the claim events setting the flag to false first.
		if (!aAlert && _freeProductAvailableForClaiming) // Do not stop the alert
		{
			SELRANEX.Debug.LogFormat("GiftIndicator::ConfigureIndicator: Alert was requested to be hidden, but player still has a Free Product available for claiming; keeping alert active.", SELRANEX.Debug.cat.INIT);
			aAlert = true;
		}

		AlertAnimator.SetBool("Alert", aAlert);
		if (GiftIcon != null)
			GiftIcon.SetActive(aAlert);
	}

	/// <summary>
	/// Method for initializing GiftIndicator
	/// </summary>
	private void Init()
	{
		if (GiftIcon != null)
			GiftIcon.SetActive(false);

		PokerIQLogic.Instance.FortuneModel.ChangedEvent += HandleFortuneModelChangedEvent;
	}

	/// <summary>
	/// Unregister any events
	/// </summary>
	private void OnDestroy()
	{
		PokerIQLogic.Instance.CommonController.BuyFreeProductSuccessEvent -= FreeProductClaimSucceeded;
		PokerIQLogic.Instance.CommonController.BuyFreeProductFailedEvent -= FreeProductClaimFailed;
		PokerIQLogic.Instance.FortuneModel.ChangedEvent -= HandleFortuneModelChangedEvent;
	}
}
