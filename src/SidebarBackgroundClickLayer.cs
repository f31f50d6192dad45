/*
 * Provides a background layer that catches clicks behind the sidebars and asks UIEventManager to
 * close both. Its Image is enabled only while exactly one sidebar, LEFT or RIGHT, is reported
 * open, so at other times clicks pass through. The layer follows OnSidebarOpenCloseChanging,
 * subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SidebarBackgroundClickLayer : MonoBehaviour, IPointerClickHandler
{
    // Private fields
    private SidebarUIController _sidebarController;
    private Image _blockerImage;

    // IPointerClickHandler interface implementation
    // ==============================================================
    
    public void OnPointerClick(PointerEventData eventData)
    {
        UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.BOTH);
    }

    // General UI Code
    // ==============================================================

    private void HandleOnSidebarOpenStateChanged(SidebarUIController.SidebarOpenStates aSidebarOpenState)
    {
        // Any other state, BOTH included, turns the blocker off.
        if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT || 
            aSidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT)
        {
            _blockerImage.enabled = true;
        }
        else
        {
            _blockerImage.enabled = false;
        }
    }
    
    // Unity events
    // ==============================================================
    
    private void OnDestroy()
    {
        UIEventManager.Instance.OnSidebarOpenCloseChanging -= HandleOnSidebarOpenStateChanged;
    }

    private void Awake()
    {
        _blockerImage = GetComponent<Image>();
        // Starts disabled, so nothing is blocked until the first open-state change arrives.
        _blockerImage.enabled = false;

        UIEventManager.Instance.OnSidebarOpenCloseChanging += HandleOnSidebarOpenStateChanged;
    }
}
