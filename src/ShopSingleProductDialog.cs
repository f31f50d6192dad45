/*
 * Presents one chip bundle, chosen by a BundleIDKeys value in its parameters, inside a single
 * ShopProduct slot. Init fetches the active chip bundles and matches the key's enum name against
 * each bundle id in upper case, dismissing the dialog if none matches. Otherwise it sets the
 * title, generic subtitle and side images and initialises the product at slot 0. Closing while in
 * a game also leaves the game.
 */
using System.Collections.Generic;
using IQ;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents the dialog offering a single shop product.
/// </summary>
public class ShopSingleProductDialog : AbstractPokerDialog
{
	//===============================================================================

	[Header("Generic")]
	public string SubtitleTextGeneric;
	public Sprite LeftSpriteGeneric;
	public Sprite RightSpriteGeneric;

	[Header("Self-Made Millionaire")]
	public string SubtitleTextDXS;
	public Sprite LeftSpriteDXS;
	public Sprite RightSpriteDXS;

	[Header("References")]
	public ShopProduct Product;

	[Header("UI Elements")]
	public TMPro.TextMeshProUGUI TitleText;
	public TMPro.TextMeshProUGUI SubtitleText;
	public Image LeftImage;
	public Image RightImage;
	public Text MoreChips;

	private List<Bundle> _bundleIDs;
	private Bundle _selectedBundleID;
	
	//===============================================================================
	
	public ShopSingleProductDialog() : base() { }
	
	//===============================================================================
	
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get	{ return DialogUIControllerActual.DialogsAvailable.ShopSingleProduct;	}
	}
	
	//===============================================================================
	
	public void CloseButtonClicked()
	{
		// Closing during a game also leaves the table before the dialog hides.
		if(StateEngine.CurrentState == StateEngine.GAME)
		{
			PokerIQLogic.Instance.GameController.LeaveGame();
		}
			
		HideDialog();
	}
	
	//===============================================================================
	
	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);

		_bundleIDs = PokerBundleManager.Instance.GetActiveBundleIDs(ShopCategories.Categories.CHIP);

		// Init requires ShopSingleProductParameters; any other parameter type throws
		// InvalidCastException.
		ShopSingleProductParameters param = (ShopSingleProductParameters)aParams;

		for (int i = 0; i < _bundleIDs.Count; i++)
		{
			// The enum name is compared with the id in upper case, so a key CHIPS_1 matches id
			// chips_1; if several match, the last one wins.
			if (param.ShopContent.ToString() == _bundleIDs[i].id.ToUpper())
			{
				_selectedBundleID = _bundleIDs[i];
			}
		}

		if (_selectedBundleID == null)
		{
			Debug.LogErrorFormat("ShopSingleProductDialog::Init: Dialog was requested with bundle ID '{0}', which was either unrecognized or we don't have data for it. Ignoring", param.ShopContent);
			DismissDialog();
			return;
		}

		MoreChips.text = param.ShopContent.ToString().Contains("MORE_20") ? "+50%\nVALUE" : "+50%\nVALUE";

		TitleText.text = _selectedBundleID.title;
		SubtitleText.text = SubtitleTextGeneric;
		LeftImage.sprite = LeftSpriteGeneric;
		RightImage.sprite = RightSpriteGeneric;
		// Slot 0 picks the product's fallback image when no sprite exists for the bundle.
		Product.Init(_selectedBundleID, 0, ShopCategories.Categories.CHIP);
	}
	
	//===============================================================================
} // end public class ShopSingleProductDialog : AbstractPokerDialog
