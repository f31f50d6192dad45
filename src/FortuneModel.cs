/*
 * Stores fortune, fortune set, gold, vanity, free product and wealth status data handed in by
 * setters, and answers lookups against it. Each setter replaces its data and raises ChangedEvent,
 * except SetVanityItems, which also splits items into emoticon, wearable and consumable lists and
 * raises VanitiesChangedEvent. Wealth queries scan the status list from the last entry down and
 * return the first one the wealth reaches, so their results follow tiers only when limits rise
 * with index. Private lists start empty, while FreeProducts and FreeProductsRaw stay null until
 * SetFreeProducts runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FortuneModel
{
    public delegate void ChangedDelegate();
    public delegate void FortuneSetRewardReceivedDelegate(int aFortuneSetID, long aChips);
    /// <summary>
    /// Raised with no arguments after SetFreeProducts, SetWealthStatuses, SetFortunes,
    /// SetFortuneSets or SetGoldItems; subscribers re-read through the getters.
    /// </summary>
    public event FortuneModel.ChangedDelegate ChangedEvent;
    public event FortuneModel.FortuneSetRewardReceivedDelegate FortuneSetRewardReceivedEvent;
    /// <summary>
    /// Raised only by SetVanityItems, after all three category lists have been rebuilt.
    /// </summary>
    public event VanitiesChangedDelegate VanitiesChangedEvent;
  
    public delegate void VanitiesChangedDelegate();

    /// <summary>
    /// _fortunes holds the very list passed to SetFortunes, and Fortunes returns that same
    /// reference.
    /// </summary>
    private IList<Fortune> _fortunes;    
    private IList<FortuneSet> _fortuneSets;
    private Dictionary<int, List<Fortune>> _fortunesInTiers;
    private IList<GoldItem> _goldItems;
    private IList<VanityItem> _vanityItems;

    /// <summary>
    /// Filled by SetVanityItems from items whose itemtype is "emoticon", "wearable" or
    /// "consumable"; items of any other type appear only in _vanityItems.
    /// </summary>
    private IList<EmoticonItem> _emoticonItems;
    private IList<WearableItem> _wearableItems;
    private IList<ConsumableItem> _consumableItems;

    /// <summary>
    /// FreeProductsRaw keeps the list passed to SetFreeProducts; FreeProducts holds one FreeProduct
    /// built from each of its entries.
    /// </summary>
    public IList<AServFreeProductsResponse.FreeProduct> FreeProductsRaw { get; private set; }
    public IList<FreeProduct> FreeProducts { get; private set; }

    /// <summary>
    /// Replaced by SetWealthStatuses; every wealth lookup indexes into it, so results follow the
    /// order the list arrives in.
    /// </summary>
    private IList<AServWealthStatusesResponse.WealthStatus> _wealthStatuses;
    public IList<AServWealthStatusesResponse.WealthStatus> WealthStatuses
    {
        get { return _wealthStatuses; }
    }

    /// <summary>
    /// Starting each private collection empty lets getters return empty lists rather than null
    /// before the first setter call.
    /// </summary>
    public FortuneModel()
    {
        _fortunes = new List<Fortune>();
        _fortuneSets = new List<FortuneSet>();
        _fortunesInTiers = new Dictionary<int, List<Fortune>>();
        _goldItems = new List<GoldItem>();
        _vanityItems = new List<VanityItem>();
        _emoticonItems = new List<EmoticonItem>();
        _wearableItems = new List<WearableItem>();
        _consumableItems = new List<ConsumableItem>();
        _wealthStatuses = new List<AServWealthStatusesResponse.WealthStatus>();
    }

    /// <summary>
    /// Each call builds a new FreeProducts list, so callers holding the old one keep the earlier
    /// entries; ChangedEvent fires only after the list is complete.
    /// </summary>
    public void SetFreeProducts(IList<AServFreeProductsResponse.FreeProduct> aFreeProducts)
    {
        FreeProductsRaw = aFreeProducts;
        FreeProducts = new List<FreeProduct>();
        for (int i = 0; i < aFreeProducts.Count; ++i)
        {
            FreeProduct freeProduct = new FreeProduct(aFreeProducts[i].id, aFreeProducts[i].chips, aFreeProducts[i].gold, aFreeProducts[i].limit, aFreeProducts[i].waitsecondsleft);
            FreeProducts.Add(freeProduct);
        }

        if (ChangedEvent != null)
        {
            ChangedEvent();
        }
    }

    /// <summary>
    /// Stores the reference as given with no sorting or checks, so the wealth lookups below depend
    /// on the incoming order.
    /// </summary>
    public void SetWealthStatuses(IList<AServWealthStatusesResponse.WealthStatus> aWealthStatuses)
    {
        _wealthStatuses = aWealthStatuses;

        if (ChangedEvent != null)
        {
            ChangedEvent();
        }
    }

    /// <summary>
    /// Returns the highest index whose starlimits[0] (not wealthlimit) the wealth reaches, 0 when
    /// it is below all of them, and -1 for an empty list. Example: first star limits 0, 1000, 5000
    /// and wealth 2000 give index 1. Each status needs at least one star limit for the indexer to
    /// succeed.
    /// </summary>
    public int GetWealthIndex(long aWealth)
    {
        if (this._wealthStatuses.Count == 0)
        {
            return -1;
        }

        for (int i = this._wealthStatuses.Count - 1; i >= 0; --i)
        {
            if (aWealth >= this._wealthStatuses[i].starlimits[0])
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Takes the status from GetWealthIndex, then returns the highest star index whose limit the
    /// wealth reaches, or 0 if none. Example: starlimits 1000, 2000, 3500 and wealth 2500 give star
    /// 1. For an empty list ElementAtOrDefault(-1) yields null, so this also returns -1.
    /// </summary>
    public int GetWealthStarIndex(long aWealth)
    {
        int wealthIndex = GetWealthIndex(aWealth);
        AServWealthStatusesResponse.WealthStatus wealthStatus = this._wealthStatuses.ElementAtOrDefault(wealthIndex);
        if (wealthStatus == null || wealthStatus.starlimits == null)
        {
            return -1;
        }

        for (int i = wealthStatus.starlimits.Count - 1; i >= 0; --i)
        {
            if (aWealth >= wealthStatus.starlimits[i])
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Key is the reached status's wealthlimit and Value the next status's wealthlimit; for the
    /// last status Value is -1 to mark an open upper end. Example: limits 0, 10000, 100000 give
    /// (10000, 100000) for wealth 50000 and (100000, -1) for 200000.
    /// </summary>
    public KeyValuePair<long, long> GetWealthRange(long aWealth)
    {
        for (int i = this._wealthStatuses.Count - 1; i >= 0; --i)
        {
            // This check must run before the next one, because on the last entry i + 1 would be
            // past the end of the list.
            if (aWealth >= this._wealthStatuses[i].wealthlimit && i == this._wealthStatuses.Count - 1)
            {
                return new KeyValuePair<long, long>(this._wealthStatuses[i].wealthlimit, -1);
            }
            if (aWealth >= this._wealthStatuses[i].wealthlimit)
            {
                return new KeyValuePair<long, long>(this._wealthStatuses[i].wealthlimit, this._wealthStatuses[i + 1].wealthlimit);
            }
        }
        // Reached only when the wealth is below every wealthlimit; it then reports the first range
        // and needs at least two statuses.
        return new KeyValuePair<long, long>(this._wealthStatuses[0].wealthlimit, this._wealthStatuses[1].wealthlimit);
    }

    public long GetWealthLimit(int aWealthIndex)
    {
        return this._wealthStatuses[aWealthIndex].wealthlimit;
    }

    /// <summary>
    /// Both arguments are list positions; out-of-range values throw ArgumentOutOfRangeException
    /// from the list indexer.
    /// </summary>
    public long GetWealthStarLimit(int aWealthIndex, int aStarIndex)
    {
        return this._wealthStatuses[aWealthIndex].starlimits[aStarIndex];
    }

    /// <summary>
    /// Returns the highest valid star index, one less than the number of limits: four star limits
    /// give 3.
    /// </summary>
    public int GetWealthStatusMaxStars(int wealthIndex)
    {
        int result = this._wealthStatuses[wealthIndex].starlimits.Count - 1;
        return result;
    }

    /// <summary>
    /// Matches on wealthlimit, while GetWealthIndex matches on starlimits[0]. Falls back to the
    /// first status when the wealth is below all limits, and throws for an empty list.
    /// </summary>
    public AServWealthStatusesResponse.WealthStatus GetWealthStatus(long aWealth)
    {
        for (int i = this._wealthStatuses.Count - 1; i >= 0; --i)
        {
            if (aWealth >= this._wealthStatuses[i].wealthlimit)
            {
                return this._wealthStatuses[i];
            }
        }
        return this._wealthStatuses[0];
    }

    /// <summary>
    /// Returns null for an index at or past the end instead of throwing.
    /// </summary>
    public AServWealthStatusesResponse.WealthStatus GetWealthStatusByIndex(int aWealthStatusIndex)
    {
        if (aWealthStatusIndex >= _wealthStatuses.Count)
        {
            return null;
        }

        return _wealthStatuses[aWealthStatusIndex];
    }

    /// <summary>
    /// Title and description both go through GetWealthStatus, so they share its fallback to the
    /// first status and throw on an empty list.
    /// </summary>
    public string GetWealthStatusTitle(long aWealth)
    {
        return this.GetWealthStatus(aWealth).name;
    }

    public string GetWealthStatusDescription(long aWealth)
    {
        return this.GetWealthStatus(aWealth).description;
    }

    /// <summary>
    /// Takes a list position like GetWealthLimit, such as a GetWealthIndex result, not a wealth
    /// amount.
    /// </summary>
    public string GetWealthStatusDescriptionByLevelIndex (int aWealthIndex)
    {
        return this._wealthStatuses[aWealthIndex].description;
    }

    public bool GetWealthStatusAchieved(int aWealthIndex)
    {
        return false;
    }

    public bool GetWealthStatusMastered(int aWealthIndex)
    {
        return false;
    }

    public long GetWealthStatusReward(int aWealthIndex)
    {
        return this._wealthStatuses[aWealthIndex].chipreward;
    }

    /// <summary>
    /// Keeps the caller's list reference, so later changes to that list show through Fortunes and
    /// every fortune lookup.
    /// </summary>
    public void SetFortunes(IList<Fortune> aFortunes)
    {
        _fortunes = aFortunes;

        if (ChangedEvent != null)
        {
            ChangedEvent();
        }
    }

    /// <summary>
    /// Clears the kept sets in place and re-adds only sets needing at least one fortune item;
    /// others are logged and skipped, so GetFortuneSet returns null for their IDs.
    /// </summary>
    public void SetFortuneSets(IList<FortuneSet> aFortuneSets)
    {
        _fortuneSets.Clear();
        for (int i = 0; i < aFortuneSets.Count; ++i)
        {
            if (aFortuneSets[i].neededfortuneitems.Count > 0)
            {
                _fortuneSets.Add(aFortuneSets[i]);
            }
            else
            {
                Debug.LogWarningFormat("FortuneModel::SetFortuneSets: Found Fortune Set ({0}) with no neededfortuneitems, ignoring", aFortuneSets[i]);
            }
        }

        if (ChangedEvent != null)
        {
            ChangedEvent();
        }
    }

    public void SetGoldItems(IList<GoldItem> aGoldItems)
    {
        _goldItems = aGoldItems;

        if (ChangedEvent != null)
        {
            ChangedEvent();
        }
    }

    /// <summary>
    /// _vanityItems becomes a new list sorted by item_order (OrderBy keeps input order on ties),
    /// but the category lists are filled from aVanityItems in incoming order. Example: A with order
    /// 3 then B with order 1 give B, A from GetVanityItems but A, B in the category lists.
    /// </summary>
    public void SetVanityItems(List<VanityItem> aVanityItems)
    {
        _vanityItems = aVanityItems.OrderBy(VanityItem => VanityItem.item_order).ToList();

        // Clearing first keeps repeated calls from duplicating entries in the category lists.
        _emoticonItems.Clear();
        _wearableItems.Clear();
        _consumableItems.Clear();

        for (int i = 0; i < aVanityItems.Count; i++)
        {
            // The itemtype match is exact and case-sensitive; only emoticons also copy category.
            if (aVanityItems[i].itemtype == "emoticon")
            {
                EmoticonItem emoticon = new EmoticonItem();
                emoticon.name = aVanityItems[i].name;
                emoticon.id = aVanityItems[i].id;
                emoticon.assetname = aVanityItems[i].assetname;
                emoticon.chippricetouse = aVanityItems[i].chippricetouse;
                emoticon.item_order = aVanityItems[i].item_order;
                emoticon.category = aVanityItems[i].category;

                _emoticonItems.Add(emoticon);
            }
            else if (aVanityItems[i].itemtype == "wearable")
            {
                WearableItem wearable = new WearableItem();
                wearable.name = aVanityItems[i].name;
                wearable.id = aVanityItems[i].id;
                wearable.assetname = aVanityItems[i].assetname;
                wearable.chippricetouse = aVanityItems[i].chippricetouse;
                wearable.item_order = aVanityItems[i].item_order;

                _wearableItems.Add(wearable);
            }
            else if (aVanityItems[i].itemtype == "consumable")
            {
                ConsumableItem consumable = new ConsumableItem();
                consumable.name = aVanityItems[i].name;
                consumable.id = aVanityItems[i].id;
                consumable.assetname = aVanityItems[i].assetname;
                consumable.chippricetouse = aVanityItems[i].chippricetouse;
                consumable.item_order = aVanityItems[i].item_order;

                _consumableItems.Add(consumable);
            }
        }

        if (VanitiesChangedEvent != null)
        {
            VanitiesChangedEvent();
        }
    }

    public IList<Fortune> Fortunes { get { return _fortunes; } }
    public IList<GoldItem> GoldItems { get { return _goldItems; } }

    /// <summary>
    /// Only forwards the response's set ID and chips to FortuneSetRewardReceivedEvent; no stored
    /// data changes.
    /// </summary>
    public void FortuneSetRewardReceived(AServFortuneSetRewardReceivedResponse aFortuneSetRewardReceivedResponse)
    {
        if (FortuneSetRewardReceivedEvent != null)
        {
            FortuneSetRewardReceivedEvent(aFortuneSetRewardReceivedResponse.fortunesetid, aFortuneSetRewardReceivedResponse.chips);
        }
    }

    /// <summary>
    /// Both GetFortunes overloads build a new list on each call, filtered from _fortunes by type or
    /// by set ID; a value with no match gives an empty list.
    /// </summary>
    public IList<Fortune> GetFortunes(Fortune.Type aType)
    {
        return _fortunes.Where(fortune => fortune.type == aType).ToList();
    }

    public List<Fortune> GetFortunes(int aFortuneSet)
    {
        return _fortunes.Where(fortune => fortune.set == aFortuneSet).ToList();
    }

    /// <summary>
    /// A fortune's tier is the smallest of its spawntierids, capped at 100, so a fortune with no
    /// tier IDs, or with all IDs of 100 or more, counts as tier 100. Example: spawntierids 3, 1, 5
    /// give tier 1, so the fortune is listed only for aTierID 1. Fortunes are read through
    /// PokerIQLogic.Instance.FortuneModel.Fortunes, not from _fortunes directly.
    /// </summary>
    public List<Fortune> GetFortunesInTier(int aTierID)
    {
        List<Fortune> fortunesInTier = new List<Fortune>();
        for (int i = 0; i < PokerIQLogic.Instance.FortuneModel.Fortunes.Count; ++i)
        {
            int tierID = 100;
            for (int j = 0; j < PokerIQLogic.Instance.FortuneModel.Fortunes[i].spawntierids.Count; ++j)
            {
                if (PokerIQLogic.Instance.FortuneModel.Fortunes[i].spawntierids[j] < tierID)
                {
                    tierID = PokerIQLogic.Instance.FortuneModel.Fortunes[i].spawntierids[j];
                }
            }

            if (aTierID == tierID)
            {
                fortunesInTier.Add(PokerIQLogic.Instance.FortuneModel.Fortunes[i]);
            }
        }

        return fortunesInTier;
    }

    /// <summary>
    /// Returns a new list of IDs in the order SetFortuneSets kept the sets.
    /// </summary>
    public IList<int> GetFortuneSets()
    {
        return _fortuneSets.Select(fortune => fortune.id).ToList();
    }

    /// <summary>
    /// FirstOrDefault returns null when no kept set has the ID.
    /// </summary>
    public FortuneSet GetFortuneSet(int aFortuneSetID)
    {
        return _fortuneSets.FirstOrDefault(fortune => fortune.id == aFortuneSetID);
    }

    public Fortune GetFortune(int aFortuneID)
    {
        return _fortunes.Where(fortune => fortune.id == aFortuneID).FirstOrDefault();
    }

    /// <summary>
    /// Uses First, so an unknown ID throws InvalidOperationException where GetFortune would return
    /// null.
    /// </summary>
    public GoldItem GetGoldItem(int aGoldItemID)
    {
        return _goldItems.Where(goldItem => goldItem.id == aGoldItemID).First();
    }

    /// <summary>
    /// Returns the stored sorted list itself, so callers share the model's instance.
    /// </summary>
    public IList<VanityItem> GetVanityItems()
    {
        return _vanityItems;
    }

    public IList<ConsumableItem> GetConsumableItems()
    {
        return _consumableItems;
    }

    /// <summary>
    /// Linear search for the first consumable with the ID, returning null when none matches;
    /// GetEmoticonByID and GetWearableByID work the same way on their own lists.
    /// </summary>
    public ConsumableItem GetConsumableByID(int aID)
    {
        int consumableIDIndex = -1;
        for (int j = 0; j < _consumableItems.Count; j++)
        {
            if (_consumableItems[j].id == aID)
            {
                consumableIDIndex = j;
                break;
            }
        }
        if (consumableIDIndex < 0) return null;
        return _consumableItems[consumableIDIndex];
    }

    public IList<EmoticonItem> GetEmoticonItems()
    {
        return _emoticonItems;
    }

    public EmoticonItem GetEmoticonByID(int aID)
    {
        int emoticonIDIndex = -1;
        for (int j = 0; j < _emoticonItems.Count; j++)
        {
            if (_emoticonItems[j].id == aID)
            {
                emoticonIDIndex = j;
                break;
            }
        }
        if (emoticonIDIndex < 0) return null;
        return _emoticonItems[emoticonIDIndex];
    }

    /// <summary>
    /// Returns the ID of the first emoticon whose assetname equals aAssetName exactly, or -1 when
    /// none does; GetWearableIDByAssetName does the same for wearables.
    /// </summary>
    public int GetEmoticonIDByAssetName(string aAssetName)
    {
        int emoticonItemID = -1;

        for (int i = 0; i < this._emoticonItems.Count; i++)
        {
            if (_emoticonItems[i].assetname == aAssetName)
            {
                emoticonItemID = _emoticonItems[i].id;
                break;
            }
        }

        if (emoticonItemID < 0) return emoticonItemID;

        return emoticonItemID;
    }

    public IList<WearableItem> GetWearableItems()
    {
        return _wearableItems;
    }

    public WearableItem GetWearableByID(int aID)
    {
        int wearableIDIndex = -1;
        for (int j = 0; j < _wearableItems.Count; j++)
        {
            if (_wearableItems[j].id == aID)
            {
                wearableIDIndex = j;
                break;
            }
        }
        if (wearableIDIndex < 0) return null;
        return _wearableItems[wearableIDIndex];
    }

    public int GetWearableIDByAssetName(string aAssetName)
    {
        int wearableItemID = -1;

        for (int i = 0; i < this._wearableItems.Count; i++)
        {
            if (_wearableItems[i].assetname == aAssetName)
            {
                wearableItemID = _wearableItems[i].id;
                break;
            }
        }

        if (wearableItemID < 0) return wearableItemID;

        return wearableItemID;
    }
}
