using SELRANEX;
using UnityEngine;

/// <summary>
/// Holds references to the shared UI controllers and initialises them in order: auto-show rules,
/// sidebar, header, then mobile side menu.
/// </summary>
public class SharedUIController : MonoBehaviour
{
    [Header("Init")]
    public AutoShowRules AutoShowRules;
    public SidebarUIController SidebarUIController;
    public HeaderUIController HeaderUIController;
    public MobileSideMenuController MobileSideMenuController;

    /// <summary>
    /// Each controller is optional, so a layout that lacks one of them skips it instead of
    /// throwing.
    /// </summary>
    public void Init()
    {
        // Initialize SharedUIController
        SELRANEX.Debug.Log("SharedUIController::Init", SELRANEX.Debug.cat.uiParsing);

        // Initialize UI Controllers
        if (AutoShowRules != null)
        {
            AutoShowRules.Init();
        }

        if (SidebarUIController != null)
        {
            SidebarUIController.Init();
        }

        if (HeaderUIController != null)
        {
            HeaderUIController.Init();
        }
        
        if (MobileSideMenuController != null)
        {
            MobileSideMenuController.Init();
        }
    }
}
