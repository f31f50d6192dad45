/*
 * Fills the shop window with chip bundles, a free-chip slot, an emoticon pack and a gifts button,
 * and sends purchases to the product manager. Init runs the base setup, activates and initialises
 * the free-chip slot, then ShowCategory loads the category's bundles into _bundleIDs. ShowContent
 * and ConfigureSpecialInfo both read that list, so ConfigureSpecialInfo has to run after a
 * category is shown. For relatively new players with at least one hand played, a pointer arrow
 * marks the free-chip claim button once it is ready. The gifts button either opens a child claim
 * window or switches to the send-gifts dialog, depending on _giftsAvailable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents the shop dialog.
/// </summary>
public class ShopDialog : AbstractPokerDialog
{
	//===============================================================================
	
	[Header("Settings")]
	public bool PrintDebug;

	/// <summary>
	/// The gifts prefab is instantiated under this dialog the first time gifts are claimed, and
	/// AnimateDialogCleanup also checks it.
	/// </summary>
	[Header("References")]
	public GameObject GiftsPrefab;
	public EmoticonList EmoticonList;

	[Header("UI Elements")]
	public Text GiftsInfo;
	public GameObject ButtonGifts;
	public Animator GiftsAlertAnimator;
	
	/// <summary>
	/// Free, timer-gated chip slot; Init activates and initialises it each time the dialog opens,
	/// and cleanup reapplies its claim alert.
	/// </summary>
	public ShopProductFree FreeChipProduct;
	/// <summary>
	/// Optional slot for the EMOTICON_PACK_2 bundle; ShowContent skips it when it is unassigned.
	/// </summary>
	public ShopProduct emoticonBundleProduct;
	
	/// <summary>
	/// Shown only when the first bundle of the current category contains an emoticon product; its
	/// child Image and Text are filled from that product.
	/// </summary>
	public GameObject SpecialInfo;
	
	/// <summary>
	/// Fixed UI slots, filled in order from _bundleIDs; slots past the number of bundles are
	/// cleared, not removed.
	/// </summary>
	public List<ShopProduct> ProductSlots = new List<ShopProduct>();

	//===============================================================================
	
	private ShopCategories.Categories _currentCategory; // current category
	/// <summary>
	/// Also read by ConfigureSpecialInfo; it stays null until ShowCategory has fetched a category.
	/// </summary>
	private List<IQ.Bundle> _bundleIDs; // the IDs of the bundles that pertain to the current category
	private ClaimGiftsDialog _claimGiftsWindow; // the spawned Claim Gifts window
	private bool _giftsAvailable; // true if there are gifts to claim; switches the Gifts button to a Claim Gifts function
	
	//===============================================================================
	
	public ShopDialog()
		: base()
	{
	}
	
	//===============================================================================
	
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get { return DialogUIControllerActual.DialogsAvailable.Shop; }
	}
	
	//===============================================================================
	
	public void CloseButtonClicked()
	{
		HideDialog();
	}
	
	//===============================================================================
	
	public void GiftsButtonClicked()
	{
		// if there are gifts to claim, show them
		if (_giftsAvailable)
		{
			// The claim window is created once and then reused; later clicks only reactivate and
			// reinitialise it.
			if (_claimGiftsWindow == null)
			{
				GameObject instantiatedPrefab = GameObject.Instantiate(GiftsPrefab);
				// Passing false keeps the prefab's local layout instead of preserving its world
				// position under the new parent.
				instantiatedPrefab.transform.SetParent(transform, false);
				_claimGiftsWindow = instantiatedPrefab.GetComponent<ClaimGiftsDialog>();
			}
			
			_claimGiftsWindow.gameObject.SetActive(true);
			// Init runs on every open so that the window reflects the current gift list.
			_claimGiftsWindow.Init(this);
		}
		else // if there aren't gifts to claim, let user know they can send some to their friends
		{
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.SendGifts);
			// The shop hides so that the send-gifts dialog replaces it.
			HideDialog();
		}
	}
	
	//===============================================================================

	public void EmoticonPackButtonClicked()
	{
		// Resolves the EMOTICON_PACK key to a bundle and buys it through the same path the product
		// slots use.
		IQ.Bundle tempBundle = PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.EMOTICON_PACK));
		BuyProduct(tempBundle);
	}
	
	/// <summary>
	/// Shared purchase entry point for ShopProduct slots and the emoticon button. Removing the
	/// gift-list handler is harmless for a C# event even when it is not attached.
	/// </summary>
	public void BuyProduct(IQ.Bundle aBundle)
	{
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;
		PokerIQLogic.Instance.IQFront.productManager.PurchaseProduct(aBundle);
	}

	//===============================================================================

	private void HandleGiftModelChangedEvent(IQ.GiftModel.KeyType aKeyType)
	{
		// Only gift-list changes matter here; any other key type leaves the handler attached.
		if(aKeyType != IQ.GiftModel.KeyType.GiftList) return;

		// The handler detaches itself on the first gift-list change, so the gifts info refreshes
		// once per subscription.
		PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;
		ConfigureGiftsInfo();
	}
	
	//===============================================================================
	
	private void ShowCategory(ShopCategories.Categories aCategory)
	{
		// Asking again for the category already shown returns without refetching bundles or
		// refreshing slots.
		if(_currentCategory == aCategory) return;

		if (PrintDebug) Debug.LogFormat("ShopDialog::ShowCategory: Showing Shop category {0}", aCategory);

		_currentCategory = aCategory;
		// The fetched list is kept for ShowContent now and for ConfigureSpecialInfo later.
		_bundleIDs = PokerBundleManager.Instance.GetEffectiveBundleIDs(_currentCategory);

		ShowTitle(aCategory);
		ShowContent(aCategory);
	}
	
	//===============================================================================
	
	private void ShowTitle(ShopCategories.Categories aCategory)
	{
		if(PrintDebug) Debug.LogFormat("ShopDialog::ShowTitle: Switching shop title to {0}", aCategory);
	}
	
	//===============================================================================
	
	private void ShowContent(ShopCategories.Categories aCategory)
	{
		// for now, only show chip items
		if(aCategory != ShopCategories.Categories.CHIP)
		{
			// Any other category is forced to CHIP, so every slot here formats its value as a chip
			// amount.
			aCategory = ShopCategories.Categories.CHIP;
		}

		if (emoticonBundleProduct != null)
		{
			// The emoticon slot always uses index 0, which also selects its fallback image inside
			// ShopProduct.
			emoticonBundleProduct.Init(PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.EMOTICON_PACK_2)), 0, aCategory);
		}
		
		// look through our available products and set them each to how they should appear
		for(int i = 0; i < ProductSlots.Count; i++)
		{
			// if this slot doesn't have data, hide it
			if(i >= _bundleIDs.Count)
			{
				// A null bundle makes the slot clear itself. Example: with 6 slots and 4 bundles,
				// slots 4 and 5 are dimmed.
				ProductSlots[i].Init(null, i, aCategory);
			}
			else
			{
				ProductSlots[i].Init(_bundleIDs[i], i, aCategory);

				// Best value goes on the last filled slot, which is the last slot or the last
				// bundle, whichever comes first. It only applies when the wealth index computed
				// from the player's score is at least 3. Example: with 6 slots and 4 bundles, only
				// i = 3 is marked, and every other filled slot is unmarked.
				if((i == ProductSlots.Count - 1 || (i+1) == _bundleIDs.Count) && PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score) >= 3)
				{
					ProductSlots[i].MarkBestValue(true);
				}
				else
				{
					ProductSlots[i].MarkBestValue(false);					
				}
			}
		}
	}

	//===============================================================================

	private void ConfigureSpecialInfo()
	{
		bool hasSpecialInfo = false;
		IQ.Product tempEmoticon = null;

		// Only the first bundle of the category is checked; with no bundles there is no special
		// info.
		if (_bundleIDs.Count > 0)
		foreach (IQ.Bundle.BundleProductInfo tempProduct in _bundleIDs[0].products)
		{
			// Matching ignores case, and the first emoticon product found wins.
			if (!tempProduct.product.name.ToLower().Contains("emoticon"))
			{
				continue;
			}
			else
			{
				tempEmoticon = tempProduct.product;
				hasSpecialInfo = true;
				break;
			}
		}

		SpecialInfo.SetActive(hasSpecialInfo);
		if(!hasSpecialInfo) return;

		// Takes the text after the first underscore and uppercases it; with no underscore, IndexOf
		// returns -1 and the whole name is used. Example: pack_smile becomes SMILE, and the
		// thumbnail is looked up as EmoticonSMILE.
		string emoName = tempEmoticon.name.Substring(tempEmoticon.name.IndexOf('_') + 1).ToUpper();
		Sprite emoSprite = EmoticonList.GetThumbnailByAsset("Emoticon" + emoName);
		SpecialInfo.GetComponentInChildren<Image>().sprite = emoSprite;
		SpecialInfo.GetComponentInChildren<Text>().text = "+20% MORE VALUE\nAND " + emoName + " EMOTICON\nWITH EVERY PURCHASE";
	}
	
	//===============================================================================
	
	private void ConfigureGiftsInfo(bool aPleaseWait = false)
	{
		// if waiting for something to come down, disable buttons until it's here
		if(aPleaseWait)
		{
			// The gifts button is hidden so it cannot be pressed while the gift list is pending.
			ButtonGifts.SetActive(false);

			// Tablet layouts keep their current label while waiting.
			if (MasterUIController.Device != MasterUIController.Devices.TABLET)
			{
				GiftsInfo.text = "CHECKING GIFTS...";
			}
		}
		else // else, check the field and manage gifts button appearance afterward
		{    
			ButtonGifts.SetActive(true);

			// Recomputed from the gift model on every call that is not waiting; GiftsButtonClicked
			// branches on this flag.
			_giftsAvailable = PokerIQLogic.Instance.IQFront.giftModel.gifts.Count > 0;

			if (_giftsAvailable)
			{
				// change button state / appearance
				GiftsAlertAnimator.SetBool("Alert", true);

				// Tablets get the shorter label in each state.
				if (MasterUIController.Device != MasterUIController.Devices.TABLET)
				{
					GiftsInfo.text = "YOU'VE RECEIVED GIFTS!";
				}
				else
				{
					GiftsInfo.text = "CLAIM GIFTS!";
				}
			}
			else
			{
				GiftsAlertAnimator.SetBool("Alert", false);

				if (MasterUIController.Device != MasterUIController.Devices.TABLET)
				{
					GiftsInfo.text = "SEND FREE CASH TO YOUR BUDDIES!";
				}
				else
				{
					GiftsInfo.text = "SEND GIFTS!";
				}
			}
		}
	}
	
	//===============================================================================
	
	protected override void AnimateDialogCleanup()
	{
		// When RemoveSelf is set, the gift handler is detached before destruction so the model no
		// longer holds a delegate to this dialog.
		if (RemoveSelf)
		{
			if (GiftsPrefab != null)
			{
				PokerIQLogic.Instance.IQFront.giftModel.ChangedEvent -= HandleGiftModelChangedEvent;
			}
			GameObject.Destroy(gameObject);
		}
		else
		{
			// If the dialog stays, Animating is cleared and the free slot's claim alert is
			// reapplied from its claimable state.
			Animating = false;

			FreeChipProduct.CheckClaimAnimation();
		}
	}
	
	//===============================================================================
	
	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);

		// start cleaning up the free chip product
		FreeChipProduct.gameObject.SetActive(true);
		// The slot's own Init decides its final visibility and hides it again when no matching
		// free product exists.
		FreeChipProduct.Init();

		// Show the Chips category by default
		ShowCategory(ShopCategories.Categories.CHIP);

		// Hands played comes from the buddy model's stats for the player's own id; zero hands
		// suppresses the pointer arrow.
		int tempHandsPlayed = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id).handsplayed;
		if (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().IsRelativelyNew && tempHandsPlayed > 0)
		{
			FreeProduct tempFreeProduct = null;
			
			// The loop has no break, so the last FreeChips entry wins.
			for (int i = 0; i < PokerIQLogic.Instance.FortuneModel.FreeProducts.Count; i++)
			{
				if (PokerIQLogic.Instance.FortuneModel.FreeProducts[i].Type == FreeProduct.FreeProductTypes.FreeChips)
				{
					tempFreeProduct = PokerIQLogic.Instance.FortuneModel.FreeProducts[i];
				}
			}
			
			if (tempFreeProduct != null)
			{
				// The timestamp is compared with DateTime.Now.Ticks, so "ready" means the spawn
				// tick is now or already past.
				if (tempFreeProduct.NextSpawnTimeStamp <= System.DateTime.Now.Ticks)
				{
					PointerArrowManager.Instance.Show(FreeChipProduct.ButtonClaim.transform, PointerArrowManager.ArrowPosition.BottomLeft, "Claim free chips!");
				}
			}
		}

		// This must follow ShowCategory because it reads _bundleIDs[0].
		ConfigureSpecialInfo();
	}
	
	//===============================================================================
} // end public class ShopDialog : AbstractPokerDialog
