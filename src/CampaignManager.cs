/*
 * Reads the active campaign name from the poker config model and, for the "morechips" campaign,
 * narrows a bundle list to matching entries. For any other campaign, or none, the list passes
 * through unchanged.
 */
using System.Collections.Generic;
using IQ;

public class CampaignManager
{
    private const string CAMPAIGN_MORE_CHIPS = "morechips";

    public CampaignManager(){}

    public string ActiveCampaign
    {
        get 
        {
            // A null config value is mapped to an empty string so the Equals calls below never run
            // on null.
            return PokerIQLogic.Instance.PokerConfigModel.PokerFortunes_Active_Campaign ?? string.Empty;
        }
    }

    public bool CampaignActive
    {
        get 
        {
            return !string.IsNullOrEmpty(ActiveCampaign);
        }
    }

    public bool IsCampaignActive(string aCampaign)
    {
        // Uses ordinal, case-sensitive comparison; with no campaign active, only an empty string
        // matches.
        return ActiveCampaign.Equals(aCampaign);
    }

    public List<Bundle> GetCampaignBundles(List<Bundle> aBundles)
    {
        if(ActiveCampaign.Equals(CAMPAIGN_MORE_CHIPS))
        {
            return GetMoreChipsCampaignBundles(aBundles);
        }
        
        // Returns the same list instance, not a copy.
        return aBundles;
    }

    private List<Bundle> GetMoreChipsCampaignBundles(List<Bundle> aBundles)
    {
        var campaignBundles = new List<Bundle>();

        foreach(var bundle in aBundles)
        {
            // Matching is case-insensitive on substrings of the id, so "Chips_More_20" qualifies.
            // Input order is kept.
            if(bundle.id.ToLower().Contains("gift") || bundle.id.ToLower().Contains("_more_20"))
            {
                campaignBundles.Add(bundle);
            }
        }

        return campaignBundles;
    }
}
