/*
 * Assembles the shop's bundle lists and works out chip payouts for the current player.
 * GetEffectiveBundleIDs starts from the fixed catalogue order of GetActiveBundleIDs. It then
 * narrows that list either to campaign bundles or to one price tier through
 * GetBundlesForWealthStatus, and finally drops leading entries for wealthier players. Bundle ids
 * come from lowercasing BundleIDKeys names, so enum spelling and server configuration must match.
 * GetBundleChips reads chip amounts out of product names and scales them by the wealth-status
 * multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IQ;
using SELRANEX;
using UnityEngine;

public class PokerBundleManager
{
    /// <summary>
    /// Each member's lowercased name is the bundle id passed to the bundle model, so renaming a
    /// member changes the id it looks up; for example DOLLAR_BUNDLE_XXXS_MORE_200_2 becomes
    /// "dollar_bundle_xxxs_more_200_2".
    /// </summary>
    public enum BundleIDKeys
    {
        DOLLAR_BUNDLE_XXXXS,
        DOLLAR_BUNDLE_XXXXS_2,
        DOLLAR_BUNDLE_XXXXS_MORE_20,
        DOLLAR_BUNDLE_XXXXS_MORE_50,
        DOLLAR_BUNDLE_XXXXS_MORE_100,
        DOLLAR_BUNDLE_XXXXS_MORE_200,
        DOLLAR_BUNDLE_XXXS,
        DOLLAR_BUNDLE_XXXS_2,
        DOLLAR_BUNDLE_XXXS_MORE_20,
        DOLLAR_BUNDLE_XXXS_MORE_50,
        DOLLAR_BUNDLE_XXXS_MORE_100,
        DOLLAR_BUNDLE_XXXS_MORE_200,
        DOLLAR_BUNDLE_XXXS_MORE_200_2,
        DOLLAR_BUNDLE_XXS,
        DOLLAR_BUNDLE_XXS_MORE_20,
        DOLLAR_BUNDLE_XXS_MORE_50,
        DOLLAR_BUNDLE_XXS_MORE_100,
        DOLLAR_BUNDLE_XXS_MORE_200,
        DOLLAR_BUNDLE_XS,
        DOLLAR_BUNDLE_XS_MORE_20,
        DOLLAR_BUNDLE_XS_MORE_50,
        DOLLAR_BUNDLE_XS_MORE_100,
        DOLLAR_BUNDLE_XS_MORE_200,
        DOLLAR_BUNDLE_S,
        DOLLAR_BUNDLE_S_MORE_20,
        DOLLAR_BUNDLE_S_MORE_50,
        DOLLAR_BUNDLE_S_MORE_100,
        DOLLAR_BUNDLE_S_MORE_200,
        DOLLAR_BUNDLE_M,
        DOLLAR_BUNDLE_M_MORE_20,
        DOLLAR_BUNDLE_M_MORE_50,
        DOLLAR_BUNDLE_M_MORE_100,
        DOLLAR_BUNDLE_M_MORE_200,
        DOLLAR_BUNDLE_M_2,
        DOLLAR_BUNDLE_L,
        DOLLAR_BUNDLE_L_MORE_20,
        DOLLAR_BUNDLE_L_MORE_50,
        DOLLAR_BUNDLE_L_MORE_100,
        DOLLAR_BUNDLE_L_MORE_200,
        DOLLAR_BUNDLE_XL,
        DOLLAR_BUNDLE_XXL,
        DOLLAR_BUNDLE_XXXL,
        DOLLAR_BUNDLE_XXXXL,
        GOLD_BUNDLE_XXXXS,
        GOLD_BUNDLE_XXXS,
        GOLD_BUNDLE_XXS,
        GOLD_BUNDLE_XS,
        GOLD_BUNDLE_S,
        GOLD_BUNDLE_M,
        GOLD_BUNDLE_L,
        GOLD_BUNDLE_XL,
        GOLD_BUNDLE_XXL,
        GOLD_BUNDLE_XXXL,
        GOLD_BUNDLE_XXXXL,
        SILVER_COMBO,
        GOLD_COMBO,
        PLATINUM_COMBO,
        DIAMOND_COMBO,
        GIFT_DOLLAR_S,
        EMOTICON_PACK,
        EMOTICON_PACK_2
    }

    /// <summary>
    /// Products whose name starts with this prefix carry their chip count in the rest of the name,
    /// as in "chips_5000".
    /// </summary>
    private const string CHIP_BUNDLE_PREFIX = "chips_";

    private static PokerBundleManager _instance;

    /// <summary>
    /// Created on first access and then reused for the rest of the process.
    /// </summary>
    public static PokerBundleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PokerBundleManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Returns bundles for the CHIP or PREMIUM shop in a fixed order; any other category yields an
    /// empty list.
    /// </summary>
    public List<Bundle> GetActiveBundleIDs(ShopCategories.Categories aShoptype)
    {
        BundleModel bundleModel = PokerIQLogic.Instance.IQFront.bundleModel;

        List<Bundle> result = new List<Bundle>();

        switch (aShoptype)
        {
            // The order is deliberate: all base sizes come first, then the MORE_20, MORE_50,
            // MORE_100 and MORE_200 groups, each from XXXXS up to L. Later filtering keeps one
            // group, and the skip in GetEffectiveBundleIDs removes its smallest entries, so
            // reordering these lines changes which bundles the player sees.
            case ShopCategories.Categories.CHIP:
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXXS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXXS_2)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXS_2)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_S)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_M)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_M_2)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_L)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XL)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXL)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXL)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXXL)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXXS_MORE_20)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXS_MORE_20)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXS_MORE_20)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XS_MORE_20)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_S_MORE_20)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_M_MORE_20)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_L_MORE_20)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXXS_MORE_50)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXS_MORE_50)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXS_MORE_50)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XS_MORE_50)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_S_MORE_50)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_M_MORE_50)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_L_MORE_50)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXXS_MORE_100)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXS_MORE_100)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXS_MORE_100)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XS_MORE_100)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_S_MORE_100)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_M_MORE_100)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_L_MORE_100)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXXS_MORE_200)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXS_MORE_200)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXXS_MORE_200_2)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XXS_MORE_200)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_XS_MORE_200)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_S_MORE_200)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_M_MORE_200)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.DOLLAR_BUNDLE_L_MORE_200)));
                break;
            case ShopCategories.Categories.PREMIUM:
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XXXXS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XXXS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XXS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XS)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_S)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_M)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_L)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XL)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XXL)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XXXL)));
                result.Add(bundleModel.GetBundle(GetBundleID(BundleIDKeys.GOLD_BUNDLE_XXXXL)));
                break;
        }

        // Entries that came back null from the model are dropped here, so callers never see nulls.
        // The following bundles move up a position, which also changes what the later skip
        // removes.
        result.RemoveAll(bundleId => bundleId == null);

        return result;
    }

    public string GetBundleID(BundleIDKeys aKey)
    {
        // Lowercases the enum member's name, for example GOLD_BUNDLE_M becomes "gold_bundle_m".
        return Enum.GetName(typeof(BundleIDKeys), aKey).ToLower();
    }

    /// <summary>
    /// A null bundle returns 0 with a warning. Otherwise the result is the sum of chip-product
    /// amounts, multiplied by the player's wealth multiplier unless the caller turns that off.
    /// </summary>
    public long GetBundleChips(Bundle aBundle, bool aUseWealthStatusMultiplier = true)
    {
        if (aBundle == null)
        {
            SELRANEX.Debug.LogWarning("Bundle is not set. Verify call parameters. Returning 0 for chip amount.");
            return 0;
        }

        long totalChips = 0;

        foreach (Bundle.BundleProductInfo product in aBundle.products)
        {
            // Products without the chip prefix, such as gold or items, add nothing to the total.
            if (!product.product.name.StartsWith(CHIP_BUNDLE_PREFIX)) continue;

            long chipAmount = 0;
            // The suffix must parse as a whole number; a product like "chips_abc" is skipped
            // silently. The value is multiplied by the product count, so "chips_5000" with amount
            // 2 adds 10000.
            if (long.TryParse(product.product.name.Substring(CHIP_BUNDLE_PREFIX.Length), out chipAmount))
            {
                totalChips += chipAmount * product.amount;
            }
        }


        // A bundle with no chips only logs a warning; the method still continues and returns 0
        // after the multiplier step.
        if (totalChips == 0)
        {
            UnityEngine.Debug.LogWarningFormat("Bundle {0} does not contain chips. Verify bundle configuration at IQ Admin. Returning 0 for chip amount.", aBundle);
        }

        // The multiplier comes from the wealth status matching the player's current score.
        if (aUseWealthStatusMultiplier)
        {
            int multiplier = PokerIQLogic.Instance.FortuneModel.GetWealthStatus(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score).chipmultiplier;

            // A configured multiplier of 0 would wipe out the payout, so it is treated as 1. With
            // 10000 chips and a multiplier of 3 the result is 30000.
            if (multiplier == 0)
            {
                SELRANEX.Debug.LogWarning("Chip multiplier is 0. Returning base value for chips");
                multiplier = 1;
            }
            totalChips *= multiplier;

        }
        return totalChips;
    }

    /// <summary>
    /// Returns the bundles actually shown for a shop category, after tier or campaign filtering and
    /// a wealth-based shift.
    /// </summary>
    public List<Bundle> GetEffectiveBundleIDs(ShopCategories.Categories aShoptype)
    {
        BundleModel bundleModel = PokerIQLogic.Instance.IQFront.bundleModel;

        List<Bundle> ScreenBundles = GetActiveBundleIDs(aShoptype);

        // The index starts from the current score but is replaced by the player's highest recorded
        // wealth status whenever stats are available.
        int WealthIndex = PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
        AServAnyUserStatsResponse.Stats stats = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);
        if (stats != null)
        {
            WealthIndex = stats.highestwealthstatus;
        }
        // A running campaign only replaces the normal tier selection for players below index 3;
        // everyone else goes through the wealth filter.
        if (PokerIQLogic.Instance.CampaignManager.CampaignActive && WealthIndex < 3)
        {
            ScreenBundles = PokerIQLogic.Instance.CampaignManager.GetCampaignBundles(ScreenBundles);
        }
        else
        {
            ScreenBundles = GetBundlesForWealthStatus(ScreenBundles);
        }

        // The skip count works out as follows. Index 0–3 skips 0, 4–5 skips 1, 6 skips 2, 7 skips
        // 1 (2 minus 1), and 8 or higher skips 2.
        int bundlesSkip = 0;
        if (WealthIndex >= 4) bundlesSkip++;
        if (WealthIndex >= 6) bundlesSkip++;
        if (WealthIndex == 7) bundlesSkip--;

        SELRANEX.Debug.LogFormat("Shifted store bundles up {0} positions (Wealth Index: {1})", default(SELRANEX.Debug.cat), bundlesSkip, WealthIndex);

        // The skip runs on the already filtered list, so it drops the smallest bundles of the
        // chosen group. For example, at index 6 the MORE_100 group XXXXS…L loses XXXXS and XXXS.
        // The campaign list is shifted the same way.
        return ScreenBundles.Skip(bundlesSkip).ToList();
    }

    /// <summary>
    /// Keeps the input order and selects one price group based on the player's wealth index. That
    /// index is worked out again here, exactly as in GetEffectiveBundleIDs.
    /// </summary>
    public List<Bundle> GetBundlesForWealthStatus(List<Bundle> aBundles)
    {
        List<Bundle> effectiveBundles = new List<Bundle>();

        int WealthIndex = PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
        AServAnyUserStatsResponse.Stats stats = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);
        if (stats != null)
        {
            WealthIndex = stats.highestwealthstatus;
        }
        foreach (Bundle bundle in aBundles)
        {
            // Any id containing "gift" is kept whatever the wealth index is.
            if (bundle.id.ToLower().Contains("gift"))
                effectiveBundles.Add(bundle);
            // Index 2 or lower, including negative values, keeps only the base bundles, meaning
            // those whose id has no "more".
            if (WealthIndex <= 2)
            {
                if (!bundle.id.ToLower().Contains("more"))
                    effectiveBundles.Add(bundle);
            }
            else if (WealthIndex <= 4)
            {
                // Index 3–4 keeps the MORE_50 group.
                if (bundle.id.ToLower().Contains("more_50"))
                    effectiveBundles.Add(bundle);
            }
            else if (WealthIndex <= 6)
            {
                // Index 5–6 keeps the MORE_100 group.
                if (bundle.id.ToLower().Contains("more_100"))
                    effectiveBundles.Add(bundle);
            }
            else if (WealthIndex <= 8)
            {
                // From index 7 up to 15 every branch keeps the MORE_200 group. Because this is a
                // substring match, "_more_200_2" ids are kept as well.
                if (bundle.id.ToLower().Contains("more_200"))
                    effectiveBundles.Add(bundle);
            }
            else if (WealthIndex <= 10)
            {
                if (bundle.id.ToLower().Contains("more_200"))
                    effectiveBundles.Add(bundle);
            }
            else if (WealthIndex <= 12)
            {
                if (bundle.id.ToLower().Contains("more_200"))
                    effectiveBundles.Add(bundle);
            }
            else if (WealthIndex <= 14)
            {
                if (bundle.id.ToLower().Contains("more_200"))
                    effectiveBundles.Add(bundle);
            }
            else if (WealthIndex <= 15)
            {
                // Above 15 no branch matches, so only gift bundles remain.
                if (bundle.id.ToLower().Contains("more_200"))
                    effectiveBundles.Add(bundle);
            }
        }

        return effectiveBundles;
    }
}
