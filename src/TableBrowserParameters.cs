/*
 * Holds the location and visible title that TableBrowserDialog.Init reads; the optional close
 * callback is passed to the base parameters.
 */
using System;


public class TableBrowserParameters : PokerDialogParameters
{
    /// <summary>
    /// Both values are set once here and exposed read-only.
    /// </summary>
    public TableBrowserParameters(Location aLocation, string aVisibleName, Action<CloseReason> aDialogClosedNotify = null)
        : base(aDialogClosedNotify)
    {
        _location = aLocation;
        _visibleName = aVisibleName;
    }

    public Location Location { get { return _location; } }
    public string VisibleName { get { return _visibleName; } }

    private Location _location;
    private string _visibleName;
}
