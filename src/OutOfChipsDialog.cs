/*
 * Offers chips when the player has run out. It shows a chip shop product and a skip label that may
 * mention the free low-chips amount; closing the dialog leaves the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutOfChipsDialog : AbstractPokerDialog
{
    [Header("References")]
    public ShopProduct Product;

    [Header("UI Elements")]
    public Text SkipLabel;
    public GameObject MiniShop;

    FreeProduct _lowChipsProduct;

    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.OutOfChips;
        }
    }

    public void CloseButtonClicked()
    {
        PokerIQLogic.Instance.GameController.LeaveGame();
        HideDialog();
    }

    /// <summary>
    /// Inits all needed parameters for this dialog.
    /// </summary>
    /// <param name="aParams">The Dialog's parameters.</param>
    public override void Init(PokerDialogParameters aParams = null)
    {
        base.Init(aParams);

        var bundleIds = PokerBundleManager.Instance.GetActiveBundleIDs(ShopCategories.Categories.CHIP);

        // Uses the second active chip bundle, so at least two bundles must be active.
        Product.Init(bundleIds[1], 0, ShopCategories.Categories.CHIP);

        // If several free products are of type LowChips, the last one found is kept.
        for (int i = 0; i < PokerIQLogic.Instance.FortuneModel.FreeProducts.Count; i++)
        {
            if (PokerIQLogic.Instance.FortuneModel.FreeProducts[i].Type == FreeProduct.FreeProductTypes.LowChips)
            {
                _lowChipsProduct = PokerIQLogic.Instance.FortuneModel.FreeProducts[i];
            }
        }

        // The chip amount is only shown when a low-chips product exists and fewer than 100 chips
        // are in storage.
        if (_lowChipsProduct != null && PokerIQLogic.Instance.PlayerModel.OwnChipsInStorage < 100)
        {
            SkipLabel.text = "NO THANKS, I'LL START OVER WITH " + PokerMisc.FormatChipAmountWithDollarSign(_lowChipsProduct.Chips);
        }
        else
        {
            SkipLabel.text = "NO THANKS, I'LL START OVER";
        }
    }
}
