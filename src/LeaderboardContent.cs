using UnityEngine;
using UnityEngine.UI;
using IQ;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class holds behavior about changing the leaderboard tabs and requesting the content of these tabs.
/// </summary>
public class LeaderboardContent : MonoBehaviour 
{
    /// <summary>
    /// Setting for printing out debug log statements.
    /// </summary>
    [Header("Settings")]
    public bool PrintDebug;

    /// <summary>
    /// List to populate player-entries.
    /// </summary>
    [Header("References")]
    public SidebarScrollList SidebarScrollList;

    /// <summary>
    /// Text field that will show the current leaderboard chosen.
    /// </summary>
    public Text Title;

    /// <summary>
    /// Rect object that will be animated when changing pages.
    /// </summary>
    public RectTransform List;

    /// <summary>
    /// Navigational buttons for iterating over leaderboard tabs.
    /// </summary>
    [Header("UI Elements")]
    public Button BackButton;

    /// <summary>
    /// Navigational buttons for iterating over leaderboard tabs.
    /// </summary>
    public Button ForwardButton;

    /// <summary>
    /// Specific toggles that are tied to leaderboard tabs, dependent of their order.
    /// </summary>
    public Toggle Toggle1;

    /// <summary>
    /// Toggle tied to a leaderboard tab.
    /// </summary>
    public Toggle Toggle2;

    /// <summary>
    /// Toggle tied to a leaderboard tab.
    /// </summary>
    public Toggle Toggle3;

    /// <summary>
    /// Toggle tied to a leaderboard tab.
    /// </summary>
    public Toggle Toggle4;

    /// <summary>
    /// Toggle tied to a leaderboard tab.
    /// </summary>
    public Toggle Toggle5;

    /// <summary>
    /// Toggle that controls a setting to rather show top scores in leaderboards instead of
    /// the players own related ones.
    /// </summary>
    public Toggle TopScoresToggle;

    int _nextPage;
    int _currentPage;

    SharedContent.Types _currentContentType = SharedContent.Types.NOTUSED;

    ScoreModel _scoreModel;

    List<ScoreModel.ScoreType> _pages = new List<ScoreModel.ScoreType>
    {
        ScoreModel.ScoreType.TABLE,
        ScoreModel.ScoreType.FRIEND,
        ScoreModel.ScoreType.CITY,
        ScoreModel.ScoreType.COUNTRY, 
        ScoreModel.ScoreType.WORLD
    };

    Dictionary<ScoreModel.ScoreType, SharedContent.Types> _scoreModelToSharedContent = new Dictionary<ScoreModel.ScoreType, SharedContent.Types>();

    const int LEADERBOARD_LIST_LIMIT = 15;

    #region Data Holders

    Dictionary<ScoreModel.ScoreType, List<IQ.Player>> _cachedScoresLists = 
        new Dictionary<ScoreModel.ScoreType, List<IQ.Player>>();

    Dictionary<ScoreModel.ScoreType, List<IQ.Player>> _cachedTopScoresLists = 
        new Dictionary<ScoreModel.ScoreType, List<IQ.Player>>();

    Dictionary<ScoreModel.ScoreType, int> _cachedOwnRanks = new Dictionary<ScoreModel.ScoreType, int>();

    bool _roundEnding = false;
    bool _relatedToRank = true;

    string _tempPlayerCity;
    string _tempPlayerCountry;

    #endregion
    
    /// <summary>
    /// Toggling a leaderboard tab manually and will result in a jump to page - 
    /// refreshing the leaderboard.
    /// </summary>
    /// <param name="aPage">Page.</param>
    public void ToggleClicked(int aPage)
    {
        // aPage is a 0-based index into _pages. The toggles are numbered from 1, so callers pass
        // the toggle number minus one.
        aPage = Mathf.Clamp(aPage, 0, _pages.Count - 1);

        JumpToPage(aPage);
    }

    /// <summary>
    /// Toggle top scores clicked.
    /// </summary>
    public void ToggleTopScoresClicked()
    {
        // The toggle shows top scores, so rank-relative mode is its inverse. The current page is
        // redrawn at once.
        _relatedToRank = !TopScoresToggle.isOn;
        ConfigureContent(_pages[_currentPage]);
    }

    /// <summary>
    /// Changing page will result in a jump to that related page which will result in
    /// refreshing all the components the scroll list will hold that relates to players.
    /// </summary>
    /// <param name="aDir">Dir.</param>
    public void ChangePageClicked(int aDir)
    {
        // Only the sign of the direction matters. Any larger step is reduced to a single page.
        aDir = Mathf.Clamp(aDir, -1, 1);

        if (aDir == 0)
            return;

        _nextPage = _currentPage + aDir;

        // Pages wrap around. Stepping back from 0 goes to the last page, and stepping past the
        // last page returns to 0.
        if (_nextPage < 0)
        {
            //We are allowed to wrap around between pages to explore. 
            //Set page to less than 1 and it will restart from last page.
            _nextPage = _pages.Count - 1;
        }
        else if (_nextPage >= _pages.Count)
        {
            //We are allowed to wrap around between pages to explore.
            //Set page to more than pages-count and it will restart from first page.
            _nextPage = 0;
        }

        #region Test - Disclude At the Table when recently opened the app
        //Disclude AtTheTable page while not actually at a game
        if (_nextPage == _pages.IndexOf(ScoreModel.ScoreType.TABLE)
            && StateEngine.CurrentState != StateEngine.GAME)
        {
            // When TABLE is unavailable, stepping backwards from FRIEND wraps to the last page.
            // Stepping forwards lands on index 1, which relies on FRIEND directly following TABLE
            // in _pages.
            if (aDir < 0)
            {
                _nextPage = _pages.Count - 1;
            }
            else
            {
                _nextPage = 1;
            }
        }
        #endregion

        JumpToPage(_nextPage);
    }

    /// <summary>
    /// Shows the tab related to the given score type.
    /// </summary>
    public void ShowTab(ScoreModel.ScoreType aScoreType)
    {
        // All five toggles are re-evaluated first. The TABLE toggle is shown only while in a game.
        ConfigureToggles(5);
        ChangeToggle(_pages.IndexOf(aScoreType) + 1);
        _currentPage = _pages.IndexOf(aScoreType);

        UpdatePageReference(aScoreType);
        ConfigureContent(aScoreType);
    }

    /// <summary>
    /// Changes content on sidebar and internal references to reflect current tab.
    /// </summary>
    /// <param name="aScoreType"></param>
    public void JumpToPageType(ScoreModel.ScoreType aScoreType)
    {
        // If aScoreType is not in _pages, this falls back to page 0.
        int tempPage = 0;

        for(int i = 0; i < _pages.Count; i++)
        {
            if(aScoreType == _pages[i])
            {
                tempPage = _pages.IndexOf(aScoreType);
            }
        }

        JumpToPage(tempPage);
    }

    /// <summary>
    /// Invokes an update sequence for a leaderboards tab content.
    /// </summary>
    /// <param name="aContentType">A content type.</param>
    /// <param name="aContentAliases">A list of content types that relates to the leaderboard content view.</param>
    /// <param name="aForced">Determines if the view should refresh regardless of action relation.</param>
    void HandleSharedContentRequest(SharedContent.Types aContentType, List<SharedContent.Types> aContentAliases, bool aForced)
    {
        // Repeated requests for the shown type are ignored, except for the country board, which is
        // reconfigured every time.
        if (aContentType == _currentContentType && !aForced)
        {
            if (aContentType == SharedContent.Types.COUNTRYLEADERBOARD)
            {
                ConfigureContent(ScoreModel.ScoreType.COUNTRY);
            }

            return;
        }

        // These types have no leaderboard tab, so the current type is left unchanged.
        if (aContentType == SharedContent.Types.NOTUSED || aContentType == SharedContent.Types.ONAIR)
            return;

        _currentContentType = aContentType;

        if (aContentType == SharedContent.Types.FRIENDS)
            ShowTab(ScoreModel.ScoreType.FRIEND);
        else if (aContentType == SharedContent.Types.LEADERBOARDS)
            ShowTab(ScoreModel.ScoreType.CITY);
        else if (aContentType == SharedContent.Types.CITYLEADERBOARD)
            ShowTab(ScoreModel.ScoreType.CITY);
        else if (aContentType == SharedContent.Types.COUNTRYLEADERBOARD)
            ShowTab(ScoreModel.ScoreType.COUNTRY);
        else if (aContentType == SharedContent.Types.WORLDLEADERBOARD)
            ShowTab(ScoreModel.ScoreType.WORLD);
    }

    /// <summary>
    /// When Game-state changes result in reading and set whether At-the-Table-
    /// toggle should be active or not.
    /// </summary>
    /// <param name="aOldState"></param>
    /// <param name="aNewState"></param>
    void HandleGameStateChanged(string aOldState, string aNewState)
    {
        // The game state decides whether the TABLE toggle is visible, so the toggles are rechecked
        // on every state change.
        ConfigureToggles(5);

        // Slot buttons are only refreshed while the sidebar is open on the right side. NONE and
        // LEFT skip the work.
        if (SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.NONE 
            || SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT)
            return;

        RefreshPlayerSlots();
    }

    /// <summary>
    /// Refreshes the player slots
    /// </summary>
    void HandleGameInitResetEvents()
    {
        if (SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.NONE 
            || SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT)
            return;

        RefreshPlayerSlots();
    }

    /// <summary>
    /// Handles the friend state changed event.
    /// </summary>
    void HandleFriendStateChangedEvent()
    {
        if (SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.NONE 
            || SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT)
            return;

        RefreshPlayerSlots();
    }

    /// <summary>
    /// Refresh regarding an updated list of friends.
    /// </summary>
    void HandleBuddiesUpdatedEvent()
    {
        //Request gifts against the friends
        Bundle giftBundle = PokerIQLogic.Instance.IQFront.bundleModel.GetBundle(PokerBundleManager.Instance.GetBundleID(PokerBundleManager.BundleIDKeys.GIFT_DOLLAR_S));
        // Gift recipients are requested for the cash gift bundle each time the buddy list changes.
        PokerIQLogic.Instance.IQFront.giftRecipientsController.RequestGiftRecipients(
            PokerIQLogic.Instance.PokerConfigModel.GiftIntervalPlayerCash, giftBundle.id);
    }


    /// <summary>
    /// Updates all related values regarding an update for the view key type
    /// </summary>
    /// <param name="aScoreType">A score type.</param>
    /// <param name="aRelatedToRank">If set to <c>true</c> a related to rank.</param>
    void HandleScoreModelUpdatedInit(ScoreModel.ScoreType aScoreType, bool aRelatedToRank)
    {
        switch (aScoreType)
        {
            case ScoreModel.ScoreType.FRIEND:

                if (aRelatedToRank)
                    _cachedScoresLists[aScoreType] = _scoreModel.GetFriendScores(0, true) as List<IQ.Player>;
                else
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetFriendScores(0, aRelatedToRank) as List<IQ.Player>;

                // The own friend rank is always taken in rank-relative form, whichever list
                // variant arrived. A null result keeps the previous cached rank.
                int? tempFriendRank = _scoreModel.GetOwnPositionOnList(ScoreModel.ScoreType.FRIEND, true);

                if (tempFriendRank != null && tempFriendRank.HasValue)
                    _cachedOwnRanks[aScoreType] = tempFriendRank.Value;

                break;
            case ScoreModel.ScoreType.CITY:

                if (aRelatedToRank)
                    _cachedScoresLists[aScoreType] = _scoreModel.GetCityScores(0, true) as List<IQ.Player>;
                else
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetCityScores(0, aRelatedToRank) as List<IQ.Player>;

                _cachedOwnRanks[aScoreType] = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().cityRank;

                break;
            case ScoreModel.ScoreType.COUNTRY:

                if (aRelatedToRank)
                    _cachedScoresLists[aScoreType] = _scoreModel.GetCountryScores(0, true) as List<IQ.Player>;
                else
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetCountryScores(0, aRelatedToRank) as List<IQ.Player>;

                _cachedOwnRanks[aScoreType] = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().countryrank;

                break;
            case ScoreModel.ScoreType.WORLD:

                if (aRelatedToRank)
                    _cachedScoresLists[aScoreType] = _scoreModel.GetWorldScores(0, true) as List<IQ.Player>;
                else
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetWorldScores(0, aRelatedToRank) as List<IQ.Player>;

                _cachedOwnRanks[aScoreType] = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().worldrank;

                break;
        }

        // Only the WORLD top-scores update, the non-rank variant, ends the init phase. Until it
        // arrives, every update only fills caches, and nothing is drawn.
        if (aScoreType != ScoreModel.ScoreType.WORLD || aRelatedToRank)
            return;

        //Switch over to regular updates once the initial scores have arrived
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent -= HandleScoreModelUpdatedInit;
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent += HandleScoreModelUpdated;

        ConfigureContent(aScoreType);
    }

    /// <summary>
    /// Updates all related values regarding an update for the view key type
    /// </summary>
    /// <param name="aScoreType">A score type.</param>
    /// <param name="aRelatedToRank">If set to <c>true</c> a related to rank.</param>
    void HandleScoreModelUpdated(ScoreModel.ScoreType aScoreType, bool aRelatedToRank)
    {
        // Updates for types other than the shown one are ignored. Their caches are refreshed on
        // the next ConfigureContent for that type.
        if (_currentContentType != ScoreModelToSharedContent(aScoreType))
            return;

        ConfigureContent(aScoreType);
    }

    /// <summary>
    /// Handles changes regarding players at table ready - so we can change player slots.
    /// </summary>
    void HandlePlayersAtTableChanged()
    {
        if (SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.NONE 
            || SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT)
            return;

        // Seat changes only matter while the table tab is shown.
        if (_currentContentType != SharedContent.Types.PLAYERSATTABLE)
            return;
        
        ConfigureContent(ScoreModel.ScoreType.TABLE);
    }

    /// <summary>
    /// Winner Revealed - show newly refreshed leaderboards
    /// </summary>
    void HandleWinnerRevealed()
    {
        // Clearing the flag before redrawing makes ConfigureContent fetch fresh scores after the
        // round.
        _roundEnding = false;
        ConfigureContent(_pages[_currentPage]);
    }

    /// <summary>
    /// Round ending has been notifyied - limit to cache data on leaderboards while
    /// leaderboards lock and then continue update after hole card time to show another
    /// update after a winner has been declared.
    /// </summary>
    void HandleRoundEndingNotifyEvent()
    {
        // This freezes the cache refreshes in ConfigureContent and LimitScoresList until
        // HandleWinnerRevealed.
        _roundEnding = true;
    }

    /// <summary>
    /// Jumps to page at index and refreshes leaderboard view with new content.
    /// </summary>
    /// <param name="aPage"></param>
    private void JumpToPage(int aPage)
    {
        // Re-selecting the current page does nothing. The content is not redrawn, and the scroll
        // position is not reset.
        if (_currentPage == aPage)
            return;

        //Disclude AtTheTable page while not actually at a game
        if (aPage == _pages.IndexOf(ScoreModel.ScoreType.TABLE)
            && StateEngine.CurrentState != StateEngine.GAME)
        {
            ChangeToggle(_pages.IndexOf(ScoreModel.ScoreType.FRIEND) + 1);
            return;
        }

        // ChangeToggle is 1-based while the pages are 0-based.
        ChangeToggle(aPage + 1);

        // Resets the scroll position so the new page starts at its top.
        List.anchoredPosition3D = Vector3.zero;

        UpdatePageReference(_pages[aPage]);
        ConfigureContent(_pages[aPage]);
    }

    /// <summary>
    /// Updates the player slots.
    /// </summary>
    void RefreshPlayerSlots()
    {
        // Children without a SidebarPlayerSlot are skipped.
        for (int i = 0; i < List.childCount; i++)
        {
            SidebarPlayerSlot tempPlayerSlot = List.GetChild(i).GetComponent<SidebarPlayerSlot>();

            if (tempPlayerSlot != null)
                tempPlayerSlot.ConfigureActionButtons();
        }
    }

    /// <summary>
    /// A relative call after the internal score model that relates to leaderboards. 
    /// May or may not be active on refreshing right away.
    /// </summary>
    /// <param name="aScoreType">A score type.</param>
    void UpdatePageReference(ScoreModel.ScoreType aScoreType)
    {
        // IndexOf returns -1 for a type missing from _pages, and indexing with -1 would then
        // throw.
        _currentPage = _pages.IndexOf(aScoreType);
        
        // This keeps _currentContentType and the sidebar controller's active content in step with
        // the page. Event handlers compare against _currentContentType before redrawing.
        if (_pages[_currentPage] == ScoreModel.ScoreType.TABLE)
        {
            _currentContentType = SharedContent.Types.PLAYERSATTABLE;
            SidebarUIController.ActiveContentRight = SharedContent.Types.PLAYERSATTABLE;
        }
        else if (_pages[_currentPage] == ScoreModel.ScoreType.FRIEND)
        {
            _currentContentType = SharedContent.Types.FRIENDS;
            SidebarUIController.ActiveContentRight = SharedContent.Types.FRIENDS;
        }
        else if (_pages[_currentPage] == ScoreModel.ScoreType.CITY)
        {
            _currentContentType = SharedContent.Types.CITYLEADERBOARD;
            SidebarUIController.ActiveContentRight = SharedContent.Types.CITYLEADERBOARD;
        }
        else if (_pages[_currentPage] == ScoreModel.ScoreType.COUNTRY)
        {
            _currentContentType = SharedContent.Types.COUNTRYLEADERBOARD;
            SidebarUIController.ActiveContentRight = SharedContent.Types.COUNTRYLEADERBOARD;
        }
        else if (_pages[_currentPage] == ScoreModel.ScoreType.WORLD)
        {
            _currentContentType = SharedContent.Types.WORLDLEADERBOARD;
            SidebarUIController.ActiveContentRight = SharedContent.Types.WORLDLEADERBOARD;
        }
    }

    /// <summary>
    /// Refreshes the leaderboards content with new content by reading out
    /// variance in players scores. 
    /// </summary>
    /// <param name="aScoreType">A score type.</param>
    void ConfigureContent(ScoreModel.ScoreType aScoreType)
    {
        // Stays 0 in top-scores mode and for unsupported types, so rows are numbered from the
        // start of the list.
        int tempSkippedRanksAmount = 0;

        switch (aScoreType)
        {
            case ScoreModel.ScoreType.TABLE:

                Title.text = "AT THE TABLE";
                // The table view lists the seated players directly and uses neither the score
                // caches nor rank limiting.
                SidebarScrollList.InitWith(PokerIQLogic.Instance.GameModel.Players);
                break;

            case ScoreModel.ScoreType.FRIEND:

                // While a round is ending the caches are frozen, so the board keeps showing
                // pre-round values until the winner is revealed.
                if (!_roundEnding)
                {
                    _cachedScoresLists[aScoreType] = _scoreModel.GetFriendScores(0, true) as List<IQ.Player>;
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetFriendScores(0, false) as List<IQ.Player>;
                }

                Title.text = "BUDDIES";

                // In rank mode the list is cut to the window around the player. In top-scores mode
                // the cached top list is shown as received.
                if (_relatedToRank)
                    SidebarScrollList.InitWith(aScoreType, LimitScoresList(_cachedScoresLists[aScoreType], aScoreType, out tempSkippedRanksAmount), tempSkippedRanksAmount);
                else
                    SidebarScrollList.InitWith(aScoreType, _cachedTopScoresLists[aScoreType], tempSkippedRanksAmount);

                break;

            case ScoreModel.ScoreType.CITY:

                // The city title is resolved once and then reused for later redraws. Only the part
                // before the first comma is kept, in upper case. For example, "Berlin, Germany"
                // becomes "BERLIN".
                if (string.IsNullOrEmpty(_tempPlayerCity))
                {
                    _tempPlayerCity = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().city;

                    //No name in profile - Fallback to default
                    if (string.IsNullOrEmpty(_tempPlayerCity))
                    {
                        // This is the fallback title when the profile has no city.
                        _tempPlayerCity = "CITY";
                    }
                    else
                    {
                        var tempPlayerCityRelated = _tempPlayerCity.Split(new string[] { "," }, StringSplitOptions.None);
                        _tempPlayerCity = tempPlayerCityRelated[0].ToUpper();
                    }
                }

                if (!_roundEnding)
                {
                    _cachedScoresLists[aScoreType] = _scoreModel.GetCityScores(0, true) as List<IQ.Player>;
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetCityScores(0, false) as List<IQ.Player>;
                }

                Title.text = _tempPlayerCity;

                if (_relatedToRank)
                    SidebarScrollList.InitWith(aScoreType, LimitScoresList(_cachedScoresLists[aScoreType], aScoreType, out tempSkippedRanksAmount), tempSkippedRanksAmount);
                else
                    SidebarScrollList.InitWith(aScoreType, _cachedTopScoresLists[aScoreType], tempSkippedRanksAmount);

                break;

            case ScoreModel.ScoreType.COUNTRY:

                // The country name is resolved once from the own user's country id and kept in
                // upper case.
                if (string.IsNullOrEmpty(_tempPlayerCountry))
                {
                    _tempPlayerCountry = string.IsNullOrEmpty(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().countryid) ? null
                        : PokerIQLogic.Instance.IQFront.countriesModel.GetCountry(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().countryid.ToString()).name;

                    //No name in profile - Fallback to default
                    if (string.IsNullOrEmpty(_tempPlayerCountry))
                    {
                        // This is the fallback title when the country name is empty.
                        _tempPlayerCountry = "COUNTRY";
                    }
                    else
                    {
                        _tempPlayerCountry = _tempPlayerCountry.ToUpper();
                    }
                }

                if (!_roundEnding)
                {
                    _cachedScoresLists[aScoreType] = _scoreModel.GetCountryScores(0, true) as List<IQ.Player>;
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetCountryScores(0, false) as List<IQ.Player>;
                }

                Title.text = _tempPlayerCountry;

                if (_relatedToRank)
                    SidebarScrollList.InitWith(aScoreType, LimitScoresList(_cachedScoresLists[aScoreType], aScoreType, out tempSkippedRanksAmount), tempSkippedRanksAmount);
                else
                    SidebarScrollList.InitWith(aScoreType, _cachedTopScoresLists[aScoreType], tempSkippedRanksAmount);

                break;

            case ScoreModel.ScoreType.WORLD:

                if (!_roundEnding)
                {
                    _cachedScoresLists[aScoreType] = _scoreModel.GetWorldScores(0, true) as List<IQ.Player>;
                    _cachedTopScoresLists[aScoreType] = _scoreModel.GetWorldScores(0, false) as List<IQ.Player>;
                }

                Title.text = "WORLD";

                if (_relatedToRank)
                    SidebarScrollList.InitWith(aScoreType, LimitScoresList(_cachedScoresLists[aScoreType], aScoreType, out tempSkippedRanksAmount), tempSkippedRanksAmount);
                else
                    SidebarScrollList.InitWith(aScoreType, _cachedTopScoresLists[aScoreType], tempSkippedRanksAmount);

                break;

            //If we don't support the leaderboard type.
            default:
                // Unsupported types get an empty list with no rank offset.
                Title.text = "UNDEFINED";
                SidebarScrollList.InitWith(aScoreType, new List<IQ.Player>(), 0);
                break;
        }
    }

    /// <summary>
    /// Returns a trunced list based on the list's index of the player and skipped rank amount for displaying in the neighbouring UI element.
    /// </summary>
    /// <returns>The scores list.</returns>
    /// <param name="aScores">A scores.</param>
    /// <param name="oSkippedRanks">O skipped ranks.</param>
    IList<IQ.Player> LimitScoresList(IList<IQ.Player> aScores, ScoreModel.ScoreType aScoreType, out int oSkippedRanks)
    {
        // Returns at most LEADERBOARD_LIST_LIMIT entries. If the own player is found past position
        // 10 (LIMIT - 5), the window is shifted so the player sits 10th, with five rows below.
        // Example: the player is at list position 14 with rank 120. Four entries are skipped, rows
        // 5..19 are shown, and oSkippedRanks = 120 - 10 = 110, so the 10th row shows 110 + 10 =
        // 120.
        oSkippedRanks = 0;
        int? tempOwnRank = null;
        int tempCalculatedOwnRank = 0;

        #region Obtain own Position and refresh cached score if required
        switch (aScoreType)
        {
            case ScoreModel.ScoreType.FRIEND:

                if (!_roundEnding)
                {
                    int? tempFriendRank = _scoreModel.GetOwnPositionOnList(ScoreModel.ScoreType.FRIEND, _relatedToRank);

                    // A null position keeps the previous cached rank. The request uses the current
                    // display mode.
                    if (tempFriendRank != null && tempFriendRank.HasValue)
                        _cachedOwnRanks[aScoreType] = tempFriendRank.Value;
                }

                break;

            case ScoreModel.ScoreType.CITY:

                if (!_roundEnding)
                    _cachedOwnRanks[aScoreType] = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().cityRank;

                break;

            case ScoreModel.ScoreType.COUNTRY:

                if (!_roundEnding)
                    _cachedOwnRanks[aScoreType] = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().countryrank;

                break;

            case ScoreModel.ScoreType.WORLD:

                if (!_roundEnding)
                    _cachedOwnRanks[aScoreType] = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().worldrank;

                break;
        }
        #endregion

        // An entry for this type must already exist here, or the dictionary lookup throws. During
        // a round end the switch above leaves the last value in place, so that value must have
        // been stored by an earlier call or by HandleScoreModelUpdatedInit.
        tempCalculatedOwnRank = _cachedOwnRanks[aScoreType];

        // The position is 1-based and taken from the list actually shown. The rank in
        // _cachedOwnRanks is the absolute rank, and the gap between the two becomes the rank
        // offset.
        tempOwnRank = GetOwnPositionOnGivenList(aScores);

        //If our player is listed among the scores - determine the position on the list
        if (tempOwnRank != null)
        {
            if (tempOwnRank != null && tempOwnRank > (LEADERBOARD_LIST_LIMIT - 5))
            {
                //Get the skip amount to always show leading 5 players on top.
                int tempOwnPositionInList = (int)tempOwnRank - (LEADERBOARD_LIST_LIMIT - 5);
                
                //Get the skipped ranks for our current player
                oSkippedRanks = tempCalculatedOwnRank - (LEADERBOARD_LIST_LIMIT - 5);
                
                return aScores.Skip(tempOwnPositionInList).Take(LEADERBOARD_LIST_LIMIT).ToList();
            }
        }

        //If our player is listed among the scores - determine the position on the list
        if (tempOwnRank != null)
        {
            //Set the skipped ranks
            oSkippedRanks = tempCalculatedOwnRank - (int)tempOwnRank;
        }
        
        // If the list is shorter than the limit, all entries are returned.
        return aScores.Take(LEADERBOARD_LIST_LIMIT).ToList();
    }

    /// <summary>
    /// Returns the position as an integer of the player, or null if player does not exist on list.
    /// </summary>
    /// <returns>The own position on list.</returns>
    /// <param name="aScores">A scores.</param>
    int? GetOwnPositionOnGivenList(IList<IQ.Player> aScores)
    {
        int? oPosition = null;
        IQ.Player tempLocalPlayer = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser();
        
        if (tempLocalPlayer != null && aScores != null)
        {
            // The search scans from the end, so if the player appears more than once, the last
            // occurrence decides the position.
            for (int i = aScores.Count - 1; i >= 0; i--)
            {
                if (aScores[i].id == tempLocalPlayer.id)
                {
                    // Converts the index to 1-based, matching how LimitScoresList compares against
                    // LIMIT - 5.
                    oPosition = i + 1;
                    break;
                }
            }
        }

        return oPosition;
    }

    /// <summary>
    /// Changes the active toggle based on the related button.
    /// </summary>
    /// <param name="aToggleNumber">Toggle number.</param>
    void ChangeToggle(int aToggleNumber)
    {
        Toggle1.isOn = (aToggleNumber == 1 ? true : false);
        Toggle2.isOn = (aToggleNumber == 2 ? true : false);
        Toggle3.isOn = (aToggleNumber == 3 ? true : false);
        Toggle4.isOn = (aToggleNumber == 4 ? true : false);
        Toggle5.isOn = (aToggleNumber == 5 ? true : false);
    }

    /// <summary>
    /// Configures the toggles for their appropriate states dependent of 'aToggleCount'.
    /// </summary>
    /// <param name="aToggleCount">A toggle count.</param>
    void ConfigureToggles(int aToggleCount)
    {
        // Toggle1 belongs to TABLE. It is hidden outside a game regardless of aToggleCount.
        Toggle1.gameObject.SetActive((aToggleCount >= 1 && StateEngine.CurrentState == StateEngine.GAME) ? true : false);
        Toggle2.gameObject.SetActive((aToggleCount >= 2) ? true : false);
        Toggle3.gameObject.SetActive((aToggleCount >= 3) ? true : false);
        Toggle4.gameObject.SetActive((aToggleCount >= 4) ? true : false);
        Toggle5.gameObject.SetActive((aToggleCount >= 5) ? true : false);

        // If the table tab disappears while it is shown, for example after leaving a game, the
        // view falls back to the friends tab.
        if (Toggle1.gameObject.activeInHierarchy == false
            && _currentContentType == SharedContent.Types.PLAYERSATTABLE)
        {
            JumpToPageType(ScoreModel.ScoreType.FRIEND);
            ChangeToggle(2);
        }
    }

    SharedContent.Types tempSharedContentType;

    /// <summary>
    /// Parses the game state to shared content types.
    /// </summary>
    /// <returns>The state to shared content types.</returns>
    /// <param name="aScoreType">A score type.</param>
    SharedContent.Types ScoreModelToSharedContent(ScoreModel.ScoreType aScoreType)
    {
        // Unknown score types map to NOTUSED, which never equals a shown leaderboard type.
        if (!_scoreModelToSharedContent.TryGetValue(aScoreType, out tempSharedContentType))
        {
            tempSharedContentType = SharedContent.Types.NOTUSED;
        }

        return tempSharedContentType;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        // If Init never ran, nothing was subscribed, so there is nothing to remove.
        if (_scoreModel == null)
            return;

        UIEventManager.Instance.OnSharedContentRequest -= HandleSharedContentRequest;
        StateEngine.StateChanged -= HandleGameStateChanged;
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent -= HandleScoreModelUpdatedInit;
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent -= HandleScoreModelUpdated;
        PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent -= HandleBuddiesUpdatedEvent;
        PokerIQLogic.Instance.GameModel.GameInitReadyEvent -= HandleGameInitResetEvents;
        PokerIQLogic.Instance.GameModel.GameResetEvent -= HandleGameInitResetEvents;
        PokerIQLogic.Instance.PlayerModel.FriendStateUpdated -= HandleFriendStateChangedEvent;
        PokerIQLogic.Instance.GameModel.PlayersAtTableChangedEvent -= HandlePlayersAtTableChanged;

        //For dual-refreshing scoremodel
        PokerIQLogic.Instance.RoundModel.RoundEndingNotifyEvent -= HandleRoundEndingNotifyEvent;
        UIEventManager.Instance.WinnerRevealed -= HandleWinnerRevealed;
    }

    /// <summary>
    /// Init this class.
    /// </summary>
    public void Init()
    {
        SELRANEX.Debug.Log("LeaderboardContent::Init");

        // The scores are read from this model. OnDestroy uses it to tell whether Init has run.
        _scoreModel = PokerIQLogic.Instance.IQFront.scoreModel;

        //Try cache our related value maps
        _cachedScoresLists = new Dictionary<ScoreModel.ScoreType, List<IQ.Player>>();
        _cachedTopScoresLists = new Dictionary<ScoreModel.ScoreType, List<IQ.Player>>();
        _cachedOwnRanks = new Dictionary<ScoreModel.ScoreType, int>();

        //Maps actions
        _scoreModelToSharedContent.Add(ScoreModel.ScoreType.TABLE, SharedContent.Types.PLAYERSATTABLE);
        _scoreModelToSharedContent.Add(ScoreModel.ScoreType.FRIEND, SharedContent.Types.FRIENDS);
        _scoreModelToSharedContent.Add(ScoreModel.ScoreType.CITY, SharedContent.Types.CITYLEADERBOARD);
        _scoreModelToSharedContent.Add(ScoreModel.ScoreType.COUNTRY, SharedContent.Types.COUNTRYLEADERBOARD);
        _scoreModelToSharedContent.Add(ScoreModel.ScoreType.WORLD, SharedContent.Types.WORLDLEADERBOARD);

        UIEventManager.Instance.OnSharedContentRequest += HandleSharedContentRequest;

        // Starts in the init handler. HandleScoreModelUpdatedInit later swaps itself for
        // HandleScoreModelUpdated.
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent += HandleScoreModelUpdatedInit;
        PokerIQLogic.Instance.IQFront.playersModel.BuddiesUpdatedEvent += HandleBuddiesUpdatedEvent;

        StateEngine.StateChanged += HandleGameStateChanged;

        PokerIQLogic.Instance.GameModel.GameInitReadyEvent += HandleGameInitResetEvents;
        PokerIQLogic.Instance.GameModel.GameResetEvent += HandleGameInitResetEvents;

        PokerIQLogic.Instance.PlayerModel.FriendStateUpdated += HandleFriendStateChangedEvent;

        PokerIQLogic.Instance.GameModel.PlayersAtTableChangedEvent += HandlePlayersAtTableChanged;

        //For dual-refreshing scoremodel
        PokerIQLogic.Instance.RoundModel.RoundEndingNotifyEvent += HandleRoundEndingNotifyEvent;
        UIEventManager.Instance.WinnerRevealed += HandleWinnerRevealed;
    }
}
