// Stand-in for the Mixpanel analytics plugin: prints what it is given instead of sending it.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Mixpanel
{
    /// <summary>Data added to every tracked event and people update.</summary>
    public static Func<Dictionary<string, object>> BaseDataFunction { get; set; }

    public static string FormattedCurrentTime
    {
        get { return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"); }
    }

    public static void Track(string aEventName, Dictionary<string, object> aProperties = null)
    {
        Console.WriteLine("[Mixpanel] track " + aEventName + " " + Format(aProperties));
    }

    public static void PeopleSet(Dictionary<string, object> aProperties = null)
    {
        Console.WriteLine("[Mixpanel] people set " + Format(aProperties));
    }

    private static string Format(Dictionary<string, object> aProperties)
    {
        var all = new Dictionary<string, object>(BaseDataFunction != null ? BaseDataFunction() : new Dictionary<string, object>());
        foreach (var pair in aProperties ?? new Dictionary<string, object>())
            all[pair.Key] = pair.Value;
        return "{" + string.Join(", ", all.Select(p => p.Key + ": " + p.Value)) + "}";
    }
}
