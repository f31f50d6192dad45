using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sends analytics to every channel: the log always, Mixpanel when MixpanelMode allows it.
/// </summary>
public static class SELRANEXAnalytics
{
    /// <summary>
    /// AllowTransactions lets only transactions and forced events reach Mixpanel; Enabled lets
    /// everything through.
    /// </summary>
    public enum MixpanelModes
    {
        AllowTransactions,
        Enabled
    }

    public static MixpanelModes MixpanelMode { get; set; }

    public static void SendEventAll(string aEventName, Dictionary<string, object> aProperties = null, bool aForceMixpanel = false)
    {
        SELRANEX.Debug.LogFormat("Analytics event: {0} {1}", SELRANEX.Debug.cat.ANALYTICS, aEventName, Describe(aProperties));

        if (MixpanelMode == MixpanelModes.Enabled || aForceMixpanel)
        {
            Mixpanel.Track(aEventName, aProperties);
        }
    }

    public static void SendEventAll(AnalyticsObject aAnalyticsObject, bool aForceMixpanel = false)
    {
        SendEventAll(aAnalyticsObject.EventName, aAnalyticsObject.Properties, aForceMixpanel);
    }

    public static void SendUserPropertyAll(string aProperty, object aValue)
    {
        SELRANEX.Debug.LogFormat("Analytics user property: {0} = {1}", SELRANEX.Debug.cat.ANALYTICS, aProperty, aValue);

        if (MixpanelMode == MixpanelModes.Enabled)
        {
            Mixpanel.PeopleSet(new Dictionary<string, object> { { aProperty, aValue } });
        }
    }

    /// <summary>
    /// Both modes let transactions through.
    /// </summary>
    public static void SendTransactionAll(string aProductID, decimal aPrice, string aCurrency)
    {
        SELRANEX.Debug.LogFormat("Analytics transaction: {0} {1} {2}", SELRANEX.Debug.cat.ANALYTICS, aProductID, aPrice, aCurrency);

        Mixpanel.Track("Transaction", new Dictionary<string, object> {
            { "product_id", aProductID },
            { "price", aPrice },
            { "currency", aCurrency }
        });
    }

    /// <summary>
    /// Reports how far the canvas page has got in loading the game.
    /// </summary>
    public static void UpdateCanvasLoadFunnelStatus(string aStatus)
    {
        SendEventAll("CanvasLoadFunnel", new Dictionary<string, object> { { "status", aStatus } });
    }

    private static string Describe(Dictionary<string, object> aProperties)
    {
        return aProperties == null ? string.Empty : "{" + string.Join(", ", aProperties.Select(p => p.Key + ": " + p.Value).ToArray()) + "}";
    }
}
