/*
 * Drives one shop slot for a bundle. Init either clears the slot for a null bundle, or lights it
 * and fills in name, value, price, an optional multiplier badge and an image that loads
 * asynchronously. Purchases go through the owning ShopDialog when one is assigned, and otherwise
 * straight to the product manager. The slot index given to Init is kept so a fallback image can be
 * chosen when no sprite exists for the bundle.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a single product slot in the shop.
/// </summary>
public class ShopProduct : MonoBehaviour
{
	//===============================================================================
	
	[Header("References")]
	public ShopDialog ShopDialog;

	public Sprite BackgroundLit;
	public Sprite BackgroundDim;

	/// <summary>
	/// Indexed by slot ID when no sprite is found for the bundle, so it needs an entry for every
	/// slot index in use.
	/// </summary>
	public List<Sprite> BackupProductImages = new List<Sprite>();
	
	[Header("UI Elements")]
	public Image BackgroundImage;
	public GameObject PremiumIcon;
	public GameObject ButtonBuy;
	public GameObject BestValue;
	public GameObject MoreChips;
	
	[Header("Product")]
	public Text Name;
	public Text Value;
	public Text Price;
	public Image ProductImageHolder;
	
	/// <summary>
	/// Set only for non-null bundles; a cleared slot keeps the previous bundle and index.
	/// </summary>
	private int _productSlotID;
	private IQ.Bundle _bundle;

	//===============================================================================
	
	public IQ.Bundle Bundle
	{
		get { return _bundle; }
	}
	
	//===============================================================================
	
	public void BuyProductClicked()
	{
		// Going through the dialog also detaches its gift-list handler before the purchase starts.
		if (ShopDialog != null)
		{
			ShopDialog.BuyProduct(_bundle);
		}
		else
		{
			PokerIQLogic.Instance.IQFront.productManager.PurchaseProduct(_bundle);
		}
	}
	
	//===============================================================================
	
	private IEnumerator LoadProductSpriteCoroutine(IQ.Bundle aBundle)
	{
		// Sprites are found by bundle id in Resources; for example, id chips_1 loads
		// ShopProducts/chips_1.
		string _productSpriteLocation = string.Format("ShopProducts/{0}", aBundle.id);

		ResourceRequest resourceRequest = Resources.LoadAsync(_productSpriteLocation, typeof(Sprite));

		// Yields one frame at a time until the async load finishes.
		while (!resourceRequest.isDone)
		{
			yield return null;
		}

		if (resourceRequest.asset != null)
		{
			ProductImageHolder.sprite = resourceRequest.asset as Sprite;
		}
		else
		{
			// A missing asset falls back to the backup image at this slot's index.
			ProductImageHolder.sprite = BackupProductImages[_productSlotID];
		}

		yield return resourceRequest;
	}

	public void MarkBestValue(bool aBestValue)
	{
		BestValue.SetActive(aBestValue);
	}

	//===============================================================================
	
	private void ClearSlot()
	{
		Name.gameObject.SetActive(false);
		Value.gameObject.SetActive(false);
		ButtonBuy.SetActive(false);
		ProductImageHolder.gameObject.SetActive(false);
		// A cleared slot shows the dim background; price text, the best-value marker and the
		// more-chips badge are left as they were.
		BackgroundImage.sprite = BackgroundDim;
	}

	//===============================================================================
	
	private void PrepareSlot()
	{
		Name.gameObject.SetActive(true);
		Value.gameObject.SetActive(true);
		ButtonBuy.SetActive(true);
		ProductImageHolder.gameObject.SetActive(true);
		BackgroundImage.sprite = BackgroundLit;
	}
	
	//===============================================================================
	
	public void Init(IQ.Bundle aBundle, int aSlotID, ShopCategories.Categories aCategory)
	{
		if(aBundle == null)
		{
			ClearSlot();
			return;
		}
		
		PrepareSlot();
		
		_productSlotID = aSlotID;
		_bundle = aBundle;

		if (aCategory == ShopCategories.Categories.CHIP)
		{
			// Chip bundles show their chip count with a dollar sign, and premium bundles parse
			// their description as a number. Any other category leaves Value unchanged.
			Value.text = PokerMisc.FormatChipAmountWithDollarSign(PokerBundleManager.Instance.GetBundleChips(_bundle, true));
		}
		else if (aCategory == ShopCategories.Categories.PREMIUM)
		{
			Value.text = PokerMisc.FormatChipAmount(PokerMisc.StringToLong(_bundle.description));
		}
		
		if (Name != null)
		{
			Name.text = _bundle.title.ToUpper();
		}

		// A null formatted price keeps whatever text the price field already had.
		if (_bundle.FormattedPrice != null)
		{
			Price.text = _bundle.FormattedPrice;
		}


		// The badge is hidden first and shown again only when a matching base bundle is found.
		if (MoreChips != null)
		{
			MoreChips.SetActive(false);

			// search for stuff that may have been packaged into the chip pack
			bool hasEmoticon = false;
			IQ.Product tempEmoticon = null;

			foreach (IQ.Bundle.BundleProductInfo tempProduct in _bundle.products)
			{
				if (!tempProduct.product.name.ToLower().Contains("emoticon"))
				{
					continue;
				}
				else
				{
					tempEmoticon = tempProduct.product;
					hasEmoticon = true;
					break;
				}
			}

			// An id containing _more_ is compared with the bundle named by the text before it.
			// Example: chips_5_more_20 is compared with chips_5.
			if (aBundle.id.ToLower().Contains("_more_"))
			{
				string shortID = aBundle.id.Substring(0, aBundle.id.ToLower().IndexOf("_more_"));
				List<IQ.Bundle> comparisonBundles = PokerBundleManager.Instance.GetActiveBundleIDs(ShopCategories.Categories.CHIP);
				IQ.Bundle comparisonBundle = null;

				foreach (IQ.Bundle tempBundle in comparisonBundles)
				{
					// This comparison is exact and case-sensitive, unlike the search for _more_.
					if (!tempBundle.id.Equals(shortID))
					{
						continue;
					}
					else
					{
						comparisonBundle = tempBundle;

						break;
					}
				}

				if (comparisonBundle != null)
				{
					// Multiplying by 1f forces float division. Example: 300000 chips against
					// 200000 gives 1.5, shown as "1.5x MULTIPLY".
					float additionalMultiple = PokerBundleManager.Instance.GetBundleChips(aBundle, true) * 1f / PokerBundleManager.Instance.GetBundleChips(comparisonBundle, true);
					MoreChips.GetComponentInChildren<Text>().text = additionalMultiple + "x MULTIPLY";

					if (hasEmoticon)
					{
						// Appends to the multiplier text, so it has to run after that text is set.
						ConfigureExtraEmoticon(tempEmoticon);
					}

					MoreChips.SetActive(true);
				}
			}
		}
		
		Loom.Current.StartCoroutine(LoadProductSpriteCoroutine(aBundle));
	}

	//===============================================================================

	private void ConfigureExtraEmoticon(IQ.Product aEmoticonProduct)
	{
		// Takes the text after the first underscore, as ShopDialog does, and uppercases it when
		// appending.
		string emoName = aEmoticonProduct.name.Substring(aEmoticonProduct.name.IndexOf('_') + 1);

		Text singleProductText = MoreChips.GetComponentInChildren<Text>();

		singleProductText.text = singleProductText.text + " & " + emoName.ToUpper() + " EMOTICON";
	}

	//===============================================================================
} // end public class ShopProduct : MonoBehaviour
