/*
 * Shows one free chip product and holds its claim button behind a countdown. Init finds the
 * FreeProduct that matches FreeProductType, fills in name and value, and either enables claiming
 * or starts a timer from the stored spawn time. Update counts _timeUpdate down every frame and
 * calls UpdateTimer once a second; that call redraws the label and removes a second until the
 * claim button returns. A claim subscribes to the controller's success and failure events, and
 * either outcome unsubscribes both and restarts the timer from the returned wait.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents the free, timer-gated product slot in the shop.
/// </summary>
public class ShopProductFree : MonoBehaviour
{
	//===============================================================================
	
	[Header("Settings")]
	public FreeProduct.FreeProductTypes FreeProductType;
	
	[Header("References")]
	public Sprite BackgroundLit;
	public Sprite BackgroundDim;
	
	[Header("UI Elements")]
	public Image BackgroundImage;
	public Text ProductName;
	public Text ProductValue;
	public GameObject ButtonClaim;
	public Button ButtonWait;
	public Text TimerField;
	public Animator ClaimButtonAnimator;
	
	private FreeProduct _freeProduct;
	/// <summary>
	/// Seconds until the next UpdateTimer tick; a value of zero or below means no countdown is
	/// running.
	/// </summary>
	private float _timeUpdate;
	/// <summary>
	/// Remaining wait in whole seconds, as shown on the timer.
	/// </summary>
	private int _timeUntilChipReward;
	/// <summary>
	/// Written only by ConfigureButtons; it gates ClaimButtonClicked and the claim alert.
	/// </summary>
	private bool _productClaimable;

	//===============================================================================

	private void Update()
	{
		// Update stays idle until UpdateTimer sets this back to 1.
		if(_timeUpdate <= 0) return;

		_timeUpdate -= Time.deltaTime;

		if(_timeUpdate <= 0) UpdateTimer();
	}

	//===============================================================================
	
	public void ClaimButtonClicked()
	{
		// Clicks are ignored during a wait or a pending claim, because ConfigureButtons(false)
		// below clears the flag.
		if(!_productClaimable) return;
		
		ConfigureButtons(false);
		
		// Handlers are added for each claim and both are removed in ClaimCleanUp, so repeated
		// claims do not stack subscriptions.
		PokerIQLogic.Instance.CommonController.BuyFreeProductSuccessEvent += ClaimSucceeded;
		PokerIQLogic.Instance.CommonController.BuyFreeProductFailedEvent += ClaimFailed;
		PokerIQLogic.Instance.CommonController.BuyFreeProduct(FreeProductType);
	}

	public void CheckClaimAnimation()
	{
		ClaimButtonAnimator.SetBool("Alert", _productClaimable);
	}
	//===============================================================================

	private void ClaimSucceeded(int aProductID, long aChipsAdded, int aGoldAdded, int aWaitSecondsLeft)
	{
		ClaimCleanUp(aWaitSecondsLeft);
		// A successful claim also records the claim time as an analytics user property.
		SELRANEXAnalytics.SendUserPropertyAll("free_chips_claimed", Mixpanel.FormattedCurrentTime);
	}
	
	//===============================================================================
	
	private void ClaimFailed(int aProductID, string aReason, int aWaitSecondsLeft)
	{
		ClaimCleanUp(aWaitSecondsLeft);
	}
	
	//===============================================================================
	
	private void ClaimCleanUp(int aWaitSecondsLeft)
	{
		PokerIQLogic.Instance.CommonController.BuyFreeProductSuccessEvent -= ClaimSucceeded;
		PokerIQLogic.Instance.CommonController.BuyFreeProductFailedEvent -= ClaimFailed;

		StartTimer(aWaitSecondsLeft);

		// Relatively new players in the lobby get an arrow on the shop's close button, found by a
		// fixed child path under the parent ShopDialog.
		if (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().IsRelativelyNew && StateEngine.CurrentState == StateEngine.LOBBY)
		{
			PointerArrowManager.Instance.Show(GetComponentInParent<ShopDialog>().transform.Find("VisibleContent/Header/ButtonClose"), PointerArrowManager.ArrowPosition.BottomLeft, string.Empty);
		}
	}
	
	//===============================================================================
	
	private void StartTimer(int aTimeLeft)
	{
		// A wait of zero or less means the product is claimable at once and no countdown starts.
		if(aTimeLeft <= 0)
		{
			ConfigureButtons(true);
			_timeUntilChipReward = 0;
		}
		else
		{
			ConfigureButtons(false);
			_timeUntilChipReward = aTimeLeft;
			// The first draw passes aVisualOnly, so ticking starts and one second is counted for
			// it.
			UpdateTimer(true);
		}
	}
	
	//===============================================================================
	
	private void UpdateTimer(bool aVisualOnly = false)
	{
		int displayTime = _timeUntilChipReward;
		// From one hour up, a minute is added before truncating, which rounds minutes upward.
		// Example: 3700 seconds shows 1h 2m instead of 1h 1m.
		if (_timeUntilChipReward >= 60*60)
		{
			displayTime += 60;
		}
		
		// Integer division splits the time. Example: 125 seconds gives 0 h, 2 m and 5 s, shown as
		// "2m 5s".
		int hoursLeft = displayTime/60/60;
		int minutesLeft = (displayTime - hoursLeft*60*60)/60;
		int secondsLeft = displayTime % 60;

		if(hoursLeft > 0)
		{
			TimerField.text = hoursLeft.ToString("0") + "h " + minutesLeft.ToString("0") + "m";
		}
		else if(minutesLeft > 0)
		{
			TimerField.text = minutesLeft.ToString("0") + "m " + secondsLeft + "s";
		}
		else
		{
			TimerField.text = secondsLeft + "s";
		}
		
		// Each tick with time left removes one second and schedules the next tick one second
		// later; at zero, claiming is re-enabled and ticking stops.
		if(_timeUntilChipReward > 0 || aVisualOnly)
		{
			_timeUntilChipReward--;
			_timeUpdate = 1;
		}
		else
		{
			ConfigureButtons(true);
			_timeUpdate = 0;
		}
	}
	
	//===============================================================================
	
	private void ConfigureButtons(bool aClaimable)
	{
		BackgroundImage.sprite = aClaimable ? BackgroundLit : BackgroundDim;
		ButtonClaim.gameObject.SetActive(aClaimable);
		ButtonWait.gameObject.SetActive(!aClaimable);
		// Placeholder label that UpdateTimer replaces on its next draw.
		TimerField.text = "...";

		_productClaimable = aClaimable;

		ClaimButtonAnimator.SetBool("Alert", aClaimable);
	}
	
	//===============================================================================

	public void Init()
	{
		// get the relevant FreeProduct from the possible free products
		for(int i = 0; i < PokerIQLogic.Instance.FortuneModel.FreeProducts.Count; i++)
		{
			// There is no break, so the last matching entry is used.
			if(PokerIQLogic.Instance.FortuneModel.FreeProducts[i].Type == FreeProductType)
			{
				_freeProduct = PokerIQLogic.Instance.FortuneModel.FreeProducts[i];
			}
		}
		
		if (_freeProduct == null)
		{
			Debug.LogErrorFormat("ShopProductFreeChips::Init: Could not find FreeProduct data for '{0}'! Hiding {1}", FreeProductType, gameObject.name);
			gameObject.SetActive(false);
			return;
		}
		else
		{
			gameObject.SetActive(true);
		}
		
		ProductName.text = _freeProduct.Description.ToUpper();
		ProductValue.text = PokerMisc.FormatChipAmountWithDollarSign(_freeProduct.Chips);
		
		// Ready when the spawn tick count is now or earlier, measured in local DateTime ticks.
		bool readyToClaim = _freeProduct.NextSpawnTimeStamp <= DateTime.Now.Ticks;
		ConfigureButtons(readyToClaim);

		if(!readyToClaim)
		{
			// Ticks are 100 ns, so dividing by 10,000,000 gives seconds, which are rounded up with
			// one more second added. Example: 25,000,000 ticks left gives 2.5, rounded up to 3, so
			// the timer starts at 4 seconds.
			StartTimer(Mathf.CeilToInt((_freeProduct.NextSpawnTimeStamp - DateTime.Now.Ticks)/10000000.0F) + 1);
		}
	}

	//===============================================================================
} // end public class ShopProductFree : MonoBehaviour
