using UnityEngine;

/// <summary>
/// Actions regarding to open and close the mobile side menu.
/// </summary>
public class MobileSideMenuController : MonoBehaviour
{
    #region ENUMs
    /// <summary>
    /// Diferent estates that the side menu can have.
    /// </summary>
    public enum MobileSideMenuOpenStates
    {
        /// <summary>
        /// The default value is OPEN, so the shared state reads OPEN until Init or a toggle sets
        /// it.
        /// </summary>
        OPEN, CLOSED
    }
    #endregion

    #region Public fields
    /// <summary>
    /// canvas used to display the side menu
    /// </summary>
    public Canvas MobileSideMenUCanvas;

    /// <summary>
    /// animation used to open and close the side menu
    /// </summary>
    public Animation SideMenuOpenCloseAnimation;
    #endregion

    #region Public get properties
    /// <summary>
    /// State that the side menu has.
    /// </summary>
    public static MobileSideMenuOpenStates MobileSideMenuOpenState
    {
        get
        {
            // The state is static, so every menu instance shares it.
            return _mobileSideMenuOpenState;
        }
    }
    #endregion
    /// <summary>
    /// State that the side menu has.
    /// </summary>
    public static MobileSideMenuOpenStates FortuneBrowserOpenState
    {
        // This reads and writes the same field as MobileSideMenuOpenState, so setting it also
        // changes the side menu state.
        get
        {
            return _mobileSideMenuOpenState;
        }
        set
        {
            _mobileSideMenuOpenState = value;
        }
    }

    #region Private fields
    /// <summary>
    /// Open or close state holder.
    /// </summary>
    private static MobileSideMenuOpenStates _mobileSideMenuOpenState;
    #endregion
    #region Messages
    void Start()
    {
        // This needs an object tagged UICamera in the loaded scenes, or Start throws.
        MobileSideMenUCanvas.worldCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Sends a message to open the side menu
    /// </summary>
    public void OpenMenu()
    {
        UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent(MobileSideMenuOpenStates.OPEN);
    }
    /// <summary>
    /// Sends a message to close the side menu
    /// </summary>
    public void CloseMenu()
    {
        UIEventManager.Instance.FireMobileSideMenuOpenCloseEvent(MobileSideMenuOpenStates.CLOSED);
    }
    /// <summary>
    /// Sends a message to toggle between open and closed state of the side menu
    /// </summary>
    public void ToggleMenu()
    {
        //Toggle Open / Closed state.
        if (_mobileSideMenuOpenState == MobileSideMenuOpenStates.OPEN)
        {
            // The state is set before the event fires, so ToggleMenu stays consistent even when no
            // handler is subscribed.
            _mobileSideMenuOpenState = MobileSideMenuOpenStates.CLOSED;
            CloseMenu();
        }
        else
        {
            _mobileSideMenuOpenState = MobileSideMenuOpenStates.OPEN;
            OpenMenu();
        }

    }
    /// <summary>
    /// Open / Closes the side menu
    /// </summary>
    /// <param name="aOpenCloseState">States if the side menu must be open or closed</param>
    public void HandleOnSideMenuOpenStateChanged(MobileSideMenuOpenStates aOpenCloseState)
    {
        // Closing plays the open clip in reverse from its end, so both directions use a single
        // clip.
        if (aOpenCloseState == MobileSideMenuOpenStates.OPEN)
        {
            SideMenuOpenCloseAnimation["MobileSideMenuOpenAnimation"].speed = 1f;
            SideMenuOpenCloseAnimation.Play("MobileSideMenuOpenAnimation");
            _mobileSideMenuOpenState = MobileSideMenuOpenStates.OPEN;
        }
        else
        {
            SideMenuOpenCloseAnimation["MobileSideMenuOpenAnimation"].speed = -1f;
            // A clip played backwards from time zero ends at once, so it must start from its full
            // length.
            SideMenuOpenCloseAnimation["MobileSideMenuOpenAnimation"].time = SideMenuOpenCloseAnimation["MobileSideMenuOpenAnimation"].length;
            SideMenuOpenCloseAnimation.Play("MobileSideMenuOpenAnimation");
            _mobileSideMenuOpenState = MobileSideMenuOpenStates.CLOSED;
        }
    }
    /// <summary>
    /// Initialize script and subscribes to events
    /// </summary>
    public void Init()
    {
        // Init must run before any toggle, and calling it twice subscribes the handler twice.
        _mobileSideMenuOpenState = MobileSideMenuOpenStates.CLOSED;
        UIEventManager.Instance.OnMobileSideMenuOpenCloseEvent += HandleOnSideMenuOpenStateChanged;
    }
    /// <summary>
    /// Unsubscribes to events before destroying
    /// </summary>
    private void OnDestroy()
    {
        UIEventManager.Instance.OnMobileSideMenuOpenCloseEvent -= HandleOnSideMenuOpenStateChanged;
    }
    #endregion
}
