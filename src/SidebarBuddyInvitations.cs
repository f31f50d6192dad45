/*
 * Handles the sidebar button for buddy requests. OpenBuddyRequests sends a UI analytics event
 * tagged with the configured location, then opens the ClaimBuddies dialog.
 */
using System.Collections.Generic;
using SELRANEX;
using UnityEngine;

public class SidebarBuddyInvitations : MonoBehaviour
{
    [Header("UI Analytics Settings")]
    public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

    private void Start ()
    {
    }

    private void Update()
    {
    }
    
    public void OpenBuddyRequests()
    {
        // The payload maps the location name to the name of the clicked action.
        SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object>()
                { {AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.OpenBuddyRequestsClicked.ToString()} });
        
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ClaimBuddies);
    }
}
