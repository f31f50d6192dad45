/*
 * Shows a fortune detail panel when a pot reveals a fortune item, at most once per round, and
 * keeps it in step with the left sidebar. Round-start events reset per-round flags, and pot
 * updates decide whether to show or close the panel. The same display path can also be reached
 * directly through UIEventManager's show-fortune event. Opening a sidebar, or leaving a game for
 * the lobby, closes the panel. The left sidebar is opened with the panel and closed with it only
 * if it was not already open before.
 */
using SELRANEX;
using UnityEngine;
using UnityEngine.UI;

public class SidebarFortuneDetail : SidebarDetailView
{
    // UI fields
    [Header("UI Elements")]
    public Text FortuneName;
    public Text FortuneValue;
    public Text FortuneDescription;
    public RawImage FortuneImage;
    
    // Const fields
    private Color _visibleColor = new Color(1, 1, 1, 1);
    private Color _hiddenColor = new Color(0, 0, 0, 0);

    // Private fields
    private bool _firstRoundAtTable;
    /// <summary>
    /// Starts empty, so the first real round id always differs from it and is processed.
    /// </summary>
    private string _currentRoundID = string.Empty;
    private Fortune _shownFortune;
    private bool _currentRoundCleanupDone;
    /// <summary>
    /// True from a round's start until a pot update carries a fortune; while it is false, pot
    /// updates are ignored.
    /// </summary>
    private bool _fortuneShowingAllowed;
    /// <summary>
    /// Whether the left sidebar (LEFT or BOTH) was open when the panel opened; this decides whether
    /// closing the panel also closes that sidebar.
    /// </summary>
    private bool _sidebarWasOpen;

    // MonoBehaviour implementation
    // ==============================================================
    
    private void Update()
    {
    }

    // UI Event Handlers
    // ==============================================================
    
    public void MouseOverDetailView()
    {
    }

    public void CloseButtonClicked()
    {
        // Ignoring clicks during a slide keeps a close from starting while the open tween is still
        // running.
        if (_detailViewAnimating || SidebarDetailOpenState == SidebarDetailOpenStates.CLOSED)
            return;

        CloseFortuneDetailView();
    }

    // General game code
    // ==============================================================

    private void HandleRoundStartedEvent(string aRoundID, int aDealerIndex)
    {
        // Prevent duplicate processing of Round events
        if (_currentRoundID == aRoundID)
            return;

        // For every round after the first at a table, an unfinished cleanup is handed to
        // HandleFortuneWinEvent before the flags below reset.
        if (!_firstRoundAtTable)
        {
            if (!_currentRoundCleanupDone)
            {
                HandleFortuneWinEvent();
            }
        }

        _firstRoundAtTable = false;
        _currentRoundID = aRoundID;
        _currentRoundCleanupDone = false;
        // Re-arms pot handling so the new round can show one fortune.
        _fortuneShowingAllowed = true;
    }

    private void HandlePotUpdatedEvent(MainPot aMainPot, System.Collections.Generic.IList<SidePot> aSidePots)
    {
        // Show Fortune when a new one becomes available
        if (!_fortuneShowingAllowed)
        {
            return;
        }
        
        // A pot without a fortune item closes an open panel but leaves showing allowed. Example:
        // pot updates carrying item 0 and then item 12 first close the panel, then show fortune
        // 12.
        if (aMainPot == null || aMainPot.freespawn == null || aMainPot.freespawn.fortuneitem <= 0)
        {
            if (SidebarDetailOpenState == SidebarDetailOpenStates.OPEN)
            {
                CloseFortuneDetailView();
            }
            
            return;
        }
        
        HandleShowFortuneDetailEvent(aMainPot.freespawn.fortuneitem);
        // Cleared only after a fortune is shown, so further pot updates this round neither reopen
        // nor close the panel.
        _fortuneShowingAllowed = false;
    }
    
    private void HandleShowFortuneDetailEvent(int aFortuneID)
    {
        // An unknown id is logged and dropped before any UI is touched.
        if (PokerIQLogic.Instance.FortuneModel.GetFortune(aFortuneID) == null)
        {
            UnityEngine.Debug.LogErrorFormat("SidebarFortuneDetail::HandleShowFortuneDetailEvent: Content for Fortune ID {0} was not found! The client might be out of date. Ignoring", aFortuneID);
            return;
        }
        
        // Update Fortune content
        var lFortuneViewer = FortuneViewer.Instance;
        // The request key used here is the one released in DetailViewAnimationDone after the panel
        // has closed.
        FortuneImage.texture = lFortuneViewer.ShowFortune(PokerIQLogic.Instance.FortuneModel.GetFortune(aFortuneID), "FortuneDetailView");
        FortuneImage.color = _visibleColor;
        FortuneName.text = PokerIQLogic.Instance.FortuneModel.GetFortune(aFortuneID).name;
        FortuneValue.text = PokerMisc.FormatChipAmountWithDollarSign(PokerIQLogic.Instance.FortuneModel.GetFortune(aFortuneID).chipvalue);
        FortuneDescription.text = PokerIQLogic.Instance.FortuneModel.GetFortune(aFortuneID).description;

        // Open fortune window, but close the sidebar
        if (SidebarDetailOpenState == SidebarDetailOpenStates.CLOSED)
        {
            // The content above is refreshed even when the panel is already open; only a closed
            // panel runs the sidebar handling and opens.
            _sidebarWasOpen = false;
            
            // With LEFT or BOTH the left sidebar is already showing, so it is left alone now and
            // kept open later on close.
            if (SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT ||
                SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
            {
                _sidebarWasOpen = true;
            }
            else
            {
                // Close right sidebar if it's open (on mobile)
                if (MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3 && 
                    SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT)
                {
                    // On a 4:3 screen an open right sidebar is closed first, so that only the left
                    // one is open.
                    UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.RIGHT);
                }
                    
                // Open
                UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.OPEN, SidebarUIController.SidebarOpenStates.LEFT);
            }
            // The sidebar is requested before the panel opens. If that request raises a state
            // change at once, the panel is still CLOSED and HandleSidebarOpenStateChange returns
            // without closing it.
            OpenCloseUI(SidebarDetailOpenStates.OPEN);
            UIEventManager.Instance.FireFortuneDetailViewOpenCloseEvent(SidebarDetailOpenStates.OPEN);
        }
    }

    /// <summary>
    /// Marks the round's cleanup as done, unless it already is or the round has not shown a fortune
    /// yet.
    /// </summary>
    private void HandleFortuneWinEvent()
    {
        // In case the requested round info has arrived first, ignore the FortuneWin event for this round
        if (_currentRoundCleanupDone || _fortuneShowingAllowed)
            return;
        
        _currentRoundCleanupDone = true;
    }

    // State handling
    // ==============================================================
    
    private void HandleGameStateChanged(string aOldState, string aNewState)
    {
        // When transitioning to Lobby, close any potentially open sidebars
        if (aOldState == StateEngine.GAME && aNewState == StateEngine.LOBBY)
        {
            if (SidebarDetailOpenState == SidebarDetailOpenStates.OPEN)
            {
                // Keeps pot updates from reopening the panel until the next round starts.
                _fortuneShowingAllowed = false;
                // Reversed order: the panel's close event fires before the left sidebar is asked
                // to close.
                CloseFortuneDetailView(true);
            }
        }
        // Track the first round, so we can know whether this is the first added to the table
        else if (aNewState == StateEngine.GAME)
        {
            // Any transition into GAME, whatever the previous state, marks the next round as the
            // first at this table.
            _firstRoundAtTable = true;
        }
    }
    
    private void HandleSidebarOpenStateChange(SidebarUIController.SidebarOpenStates aSidebarOpenState)
    {
        // Abort if the FortuneDetailView isn't even visible
        if (SidebarDetailOpenState == SidebarDetailOpenStates.CLOSED)
            return;
        
        // Hide the FortuneDetailView when either left or right sidebar opens (on desktop/tablet)
        if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT || 
            aSidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT ||
            (aSidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH && MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3))
        {
            // The fortune texture turns transparent at once while the panel slides out.
            FortuneImage.color = _hiddenColor;
            OpenCloseUI(SidebarDetailOpenStates.CLOSED);
            UIEventManager.Instance.FireFortuneDetailViewOpenCloseEvent(SidebarDetailOpenStates.CLOSED);
        }

        // Ensure that BOTH sidebars can never remain open after having opened the FortuneDetailView
        if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH && MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3)
        {
            // On a 4:3 screen, BOTH open is cut back by closing the left sidebar.
            UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT);
        }
    }
    
    // Event wrappers
    // ==============================================================
    
    private void CloseFortuneDetailView(bool aReversed = false)
    {
        // Example: if the left sidebar was closed before the panel opened, a normal close asks the
        // sidebar to close first and then the panel, while a reversed close does the panel first.
        // If the sidebar was already open, neither branch runs and it stays open.
        if (!aReversed && !_sidebarWasOpen)
        {
            UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT);
        }

        OpenCloseUI(SidebarDetailOpenStates.CLOSED);
        UIEventManager.Instance.FireFortuneDetailViewOpenCloseEvent(SidebarDetailOpenStates.CLOSED);
        
        if (aReversed && !_sidebarWasOpen)
        {
            UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT);
        }
    }

    protected override void DetailViewAnimationDone()
    {
        // Release all reqs when view was closed
        if (SidebarDetailOpenState == SidebarDetailOpenStates.CLOSED)
        {
            // Requests are released only after the close slide ends, so the image stays rendered
            // while it moves out.
            FortuneViewer.Instance.ReleaseRequests("FortuneDetailView");
        }
        
        base.DetailViewAnimationDone();
    }
    
    // General UI Code
    // ==============================================================

    public override void Init()
    {
        SELRANEX.Debug.Log("SidebarFortuneDetail::Init", SELRANEX.Debug.cat.uiParsing);

        // Must come before base.Init, which uses the flip to place the closed position at a
        // negative X, to the left.
        _animationFlip = -1;

        base.Init();

        // Subscribe to game events
        PokerIQLogic.Instance.RoundModel.RoundStartedEvent += HandleRoundStartedEvent;
        PokerIQLogic.Instance.RoundModel.PotUpdatedEvent += HandlePotUpdatedEvent;

        // UI management
        UIEventManager.Instance.OnSidebarOpenCloseChanging += HandleSidebarOpenStateChange;
        
        // Game state
        StateEngine.StateChanged += HandleGameStateChanged;
        
        // Direct show requests bypass the once-per-round check in HandlePotUpdatedEvent.
        UIEventManager.Instance.OnShowFortuneDetailEvent += HandleShowFortuneDetailEvent;
    }

    // Unity events
    // ==============================================================

    private void OnDestroy()
    {
        // Unsubscribe from game events
        PokerIQLogic.Instance.RoundModel.RoundStartedEvent -= HandleRoundStartedEvent;
        PokerIQLogic.Instance.RoundModel.PotUpdatedEvent -= HandlePotUpdatedEvent;

        // GameUIController may already be gone during teardown, so it is checked before
        // unsubscribing.
        if (GameUIController.Instance != null)
        {
            GameUIController.Instance.FortuneWinEvent -= HandleFortuneWinEvent;
        }
        
        // UI management
        UIEventManager.Instance.OnSidebarOpenCloseChanging -= HandleSidebarOpenStateChange;
        
        // Game state
        StateEngine.StateChanged -= HandleGameStateChanged;
        
        UIEventManager.Instance.OnShowFortuneDetailEvent -= HandleShowFortuneDetailEvent;
    }
}
