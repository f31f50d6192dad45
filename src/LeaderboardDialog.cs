/*
 * Shows a leaderboard dialog with five scopes (at the table, buddies, city, country and world) in
 * two modes: a slice around the player's own rank, or the top scores. Init creates empty lists and
 * shows the at-the-table toggle only in the GAME state. It then pre-allocates 50 pooled row
 * objects under LeaderboardDialogPanel, after which FetchLists loads every list up front. Each
 * scope change goes through ActiveNavigationToggle, which reads the toggles into currentToggle and
 * calls ChangeMenu. ChangeMenu picks the list, trims it with LimitScoresList in rank mode, and
 * fills the pooled rows through PopulateScrollList. RefreshToggles keeps the toggles' isOn states
 * in step with currentToggle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using IQ;

public class LeaderboardDialog : AbstractPokerDialog
{
    public FlagSpriteReference FlagSpriteReference;
    //UI ELEMENTS
    private IList<IQ.Player> _playersAtTheTable      = null;
    /// <summary>
    /// Rank-related lists, fetched with true as the second score-model argument and shown, trimmed
    /// by LimitScoresList, while _relatedToRank is true.
    /// </summary>
    private IList<IQ.Player> _playersWorld      = null;
    private IList<IQ.Player> _playersCountry    = null;
    private IList<IQ.Player> _playersCity       = null;
    private IList<IQ.Player> _playersFriends    = null;

    /// <summary>
    /// Top-score lists, fetched with false as the second argument and shown untrimmed when the Top
    /// Scores toggle is on.
    /// </summary>
    private IList<IQ.Player> _topPlayersWorld   = null;
    private IList<IQ.Player> _topPlayersCountry = null;
    private IList<IQ.Player> _topPlayersCity    = null;
    private IList<IQ.Player> _topPlayersFriends = null;

    /// <summary>
    /// True shows the slice around the player's own rank; ToggleTopScoresClicked sets it to the
    /// inverse of TopScoresToggle.isOn.
    /// </summary>
    private bool _relatedToRank = true;

    // Maximum amount of scores shown around the player's own position
    private const int LEADERBOARD_LIST_LIMIT = 15;

    //scroll list
    public GameObject LeaderboardDialogPanel;
    /// <summary>
    /// Placeholder row added under LeaderboardDialogPanel when the own user has no city; it is kept
    /// in _leaderboardUnknownCity so that only one exists.
    /// </summary>
    public GameObject LeaderboardUnknownCityPrefab;
    public Sprite LeaderboardPlayerBackground1;
    public Sprite LeaderboardPlayerBackground2;
    public Sprite GoldFrame;
    public Sprite SilverFrame;
    public Sprite BronzeFrame;
    public Sprite DefaultFrame;
    /// <summary>
    /// ActiveNavigationToggle checks the five scope toggles in the order table, buddies, city,
    /// country, world.
    /// </summary>
    public UnityEngine.UI.Toggle AtTheTableToggle;
    public UnityEngine.UI.Toggle CityToggle;
    public UnityEngine.UI.Toggle CountryToggle;
    public UnityEngine.UI.Toggle WorldToggle;
    public UnityEngine.UI.Toggle BuddiesToggle;
    public UnityEngine.UI.Button NavBack;
    public UnityEngine.UI.Button NavForward;
    public UnityEngine.UI.Toggle TopScoresToggle;

    public TMPro.TextMeshProUGUI HeaderTitle;

    /// <summary>
    /// Current scope; NextMenu and PreviousMenu step through it in the enum's numeric order.
    /// </summary>
    public NavigationToggle currentToggle;

    [Header("List item")]
    public GameObject listItem;

    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.Leaderboard;
        }
    }

    /// <summary>
    /// Inits all the lists needed for the dialog to populate their members.
    /// </summary>
    /// <param name="aParams">Dialog's parameters</param>
    public override void Init(PokerDialogParameters aParams = null)
    {
        // The lists are recreated on each Init, so _playersAtTheTable, which FetchLists only
        // appends to, starts empty each time.
        base.Init(aParams);

        this._playersAtTheTable = new List<IQ.Player>();
        this._playersWorld    = new List<IQ.Player>();
        this._playersCountry  = new List<IQ.Player>();
        this._playersCity     = new List<IQ.Player>();
        this._playersFriends  = new List<IQ.Player>();

        _topPlayersWorld   = new List<IQ.Player>();
        _topPlayersCountry = new List<IQ.Player>();
        _topPlayersCity    = new List<IQ.Player>();
        _topPlayersFriends = new List<IQ.Player>();

        // Must run before CreateEmptyItems, because FetchLists and the menu logic read
        // AtTheTableToggle.gameObject.activeInHierarchy.
        ConfigureToggles();

        // This also triggers FetchLists, which ends by drawing the currently selected scope.
        CreateEmptyItems();
    }

    private void ConfigureToggles()
    {
        // The at-the-table scope is only offered while the state engine is in GAME.
        AtTheTableToggle.gameObject.SetActive(StateEngine.CurrentState == StateEngine.GAME);
    }

    /// <summary>
    /// Triggered when clicking on the "Top Scores" toggle. It changes the mode of the dialog.
    /// </summary>
    public void ToggleTopScoresClicked()
    {
        // Toggle on means top scores, so rank-related mode is its inverse; the current scope is
        // then redrawn.
        this._relatedToRank = !TopScoresToggle.isOn;
        ActiveNavigationToggle();
    }

    /// <summary>
    /// Obtains scores for "at the table" loosely by inspecting visible players props.
    /// Populates world, country, city and friends members of the dialog.
    /// </summary>
    private void FetchLists()
    {
        // Table players are only collected when the table toggle is shown.
        if(AtTheTableToggle.gameObject.activeInHierarchy)
        {
            Dictionary<int, Player> players = new Dictionary<int, Player>();

            // The first pass keeps only seats with an IQ player, so the sort below can read
            // iqPlayer.Score.
            foreach (KeyValuePair<int, Player> pair in PokerIQLogic.Instance.GameModel.Players)
            {
                if (pair.Value.iqPlayer != null)
                {
                    players.Add(pair.Key, pair.Value);
                }
            }

            // Highest score first, so row 1 is the player at the table with the highest score.
            foreach (KeyValuePair<int, Player> pair in players.OrderByDescending(entry => entry.Value.iqPlayer.Score))
            {
                if (pair.Value.iqPlayer != null)
                {
                    _playersAtTheTable.Add(pair.Value.iqPlayer);
                }
            }
        }

        // Every scope is fetched once here; later scope switches only redraw from these cached
        // lists.
        _playersWorld     = PokerIQLogic.Instance.IQFront.scoreModel.GetWorldScores(0, true);
        _playersCountry   = PokerIQLogic.Instance.IQFront.scoreModel.GetCountryScores(0, true);
        _playersCity      = PokerIQLogic.Instance.IQFront.scoreModel.GetCityScores(0, true);
        _playersFriends   = PokerIQLogic.Instance.IQFront.scoreModel.GetFriendScores(0, true);

        _topPlayersWorld   = PokerIQLogic.Instance.IQFront.scoreModel.GetWorldScores(0, false);
        _topPlayersCountry = PokerIQLogic.Instance.IQFront.scoreModel.GetCountryScores(0, false);
        _topPlayersCity    = PokerIQLogic.Instance.IQFront.scoreModel.GetCityScores(0, false);
        _topPlayersFriends = PokerIQLogic.Instance.IQFront.scoreModel.GetFriendScores(0, false);

        ActiveNavigationToggle();
    }

    /// <summary>
    /// Creates a number of empty items to show up as soon the dialog shows.
    /// Items are pre-allocated so they don't have to be created on user demand while dragging the scroll list.
    /// </summary>
    private void CreateEmptyItems()
    {
        // Rows are only created the first time; later Inits reuse the 50 existing children.
        if (LeaderboardDialogPanel.transform.childCount == 0)
        {
            // 50 matches the cap in PopulateScrollList, which indexes children 0 to 49 directly.
            for (int index = 0; index < 50; index++)
            {
                var item = GameObject.Instantiate(listItem) as GameObject;
                item.transform.SetParent(LeaderboardDialogPanel.transform, false);
                item.SetActive(false);
            }
        }

        FetchLists();
    }

    /// <summary>
    /// Populates the pre-allocated items with data coming from the backend.
    /// </summary>
    /// <param name="list">Backend list to get data from</param>
    /// <param name="skippedPositions">How many ranks to skip when populating the list</param>
    private void PopulateScrollList(IList<IQ.Player> list, int skippedPositions = 0)
    {
        int limit;

        // Capped at the 50 pooled rows; a longer list shows only its first 50 entries.
        if (list.Count > 50)
        {
            limit = 50;
        }
        else
        {
            limit = list.Count;
        }

        // Index of the own user's row, used below to scroll it into view; it stays 0 when there is
        // no match.
        int scroll = 0;

        for (int i = 0; i < limit; i++)
        {
            GameObject item = LeaderboardDialogPanel.transform.GetChild(i).gameObject;

            item.SetActive(true);

            if (list[i] == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser())
            {
                scroll = i;
            }

            // The displayed rank is the 1-based index plus the offset from LimitScoresList; for
            // example, index 3 with skippedPositions 100 shows 104.
            int playerPosition = i + 1;

            playerPosition += skippedPositions;

            item.transform.FindChild("PlayerName").GetComponent<UnityEngine.UI.Text>().text = playerPosition + ". " + list[i].firstName;
            item.transform.FindChild("PlayerWealth").GetComponent<UnityEngine.UI.Text>().text = PokerMisc.FormatChipAmountWithDollarSign(list[i].Score);

            ProfilePictureCache.Instance.LoadProfilePictureToImage(list[i], item.transform.FindChild("AvatarMask").FindChild("AvatarImage").GetComponent<UnityEngine.UI.Image>(), null, false);

            // The flag sprite is only assigned when the player has a country id.
            if (!string.IsNullOrEmpty(list[i].countryid))
            {
                item.transform.FindChild("FlagBg").FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite = FlagSpriteReference.GetSprite(list[i].countryid);
            }

            item.transform.FindChild("SendCash").gameObject.SetActive(false);

            // Row backgrounds alternate by list index, not by displayed rank.
            if (i % 2 == 0)
            {
                item.GetComponent<UnityEngine.UI.Image>().sprite = LeaderboardPlayerBackground1;
            }
            else
            {
                item.GetComponent<UnityEngine.UI.Image>().sprite = LeaderboardPlayerBackground2;
            }

            // The frame follows the displayed rank, not the row index, so a trimmed list starting
            // at rank 101 gets only default frames.
            if (playerPosition == 1)
            {
                item.transform.FindChild("PlayerAvatarFrame").GetComponent<UnityEngine.UI.Image>().sprite = GoldFrame;
            }
            if (playerPosition == 2)
            {
                item.transform.FindChild("PlayerAvatarFrame").GetComponent<UnityEngine.UI.Image>().sprite = SilverFrame;
            }
            if (playerPosition == 3)
            {
                item.transform.FindChild("PlayerAvatarFrame").GetComponent<UnityEngine.UI.Image>().sprite = BronzeFrame;
            }
            if (playerPosition >= 4)
            {
                item.transform.FindChild("PlayerAvatarFrame").GetComponent<UnityEngine.UI.Image>().sprite = DefaultFrame;
            }

            item.GetComponent<PlayerInteractionButtons>().Init(list[i]);
        }

        // Hides the pooled rows past the list's end; when list.Count is 50 or more, nothing is
        // hidden.
        for (int i = list.Count; i < 50; i++)
        {
            GameObject item = LeaderboardDialogPanel.transform.GetChild(i).gameObject;

            item.SetActive(false);
        }

        // Scrolls so the own row sits third from the top, capped at (limit-5) rows. Example with
        // 100-pixel rows, own row at index 10 and limit 15: min(800, 1000) = 800. An own row at
        // index 2 or less resets the view to the top.
        if(scroll > 2)
        {
            // Forces a layout pass so that the first row's rect height is current before it is
            // read.
            Canvas.ForceUpdateCanvases();
            float height = LeaderboardDialogPanel.transform.GetChild(0).GetComponent<RectTransform>().rect.height;
            Vector3 posContent = LeaderboardDialogPanel.GetComponent<RectTransform>().anchoredPosition;
            posContent.y = Mathf.Min((scroll-2) * height, (limit-5) * height);
            posContent.y = Mathf.Max(posContent.y, 0);
            LeaderboardDialogPanel.GetComponent<RectTransform>().anchoredPosition = posContent;
        }
        else
        {
            LeaderboardDialogPanel.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }

        //Stop current velocity on the scroll rect so it does not move when populating the list again
        LeaderboardDialogPanel.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().velocity = Vector2.zero;
    }

    /// <summary>
    /// Order matters: NextMenu and PreviousMenu increment and decrement this enum, wrapping between
    /// WORLD and ATTHETABLE or BUDDIES.
    /// </summary>
    public enum NavigationToggle
    {
        ATTHETABLE,
        BUDDIES,
        CITY,
        COUNTRY,
        WORLD,

    }

    /// <summary>
    /// Reads the scope from the toggles in fixed priority and redraws it; if no toggle is on, it
    /// falls back to CITY.
    /// </summary>
    public void ActiveNavigationToggle()
    {
        if(AtTheTableToggle.isOn)
        {
            currentToggle = NavigationToggle.ATTHETABLE;
        }
        else if(BuddiesToggle.isOn)
        {
            currentToggle = NavigationToggle.BUDDIES;
        }
        else if(CityToggle.isOn)
        {
            currentToggle = NavigationToggle.CITY;
        }
        else if(CountryToggle.isOn)
        {
            currentToggle = NavigationToggle.COUNTRY;
        }
        else if(WorldToggle.isOn)
        {
            currentToggle = NavigationToggle.WORLD;
        }
        else
        {
            currentToggle = NavigationToggle.CITY;
        }
        ChangeMenu(currentToggle);
    }

    /// <summary>
    /// Steps forward; after WORLD it wraps to ATTHETABLE when the table toggle is shown, and to
    /// BUDDIES otherwise.
    /// </summary>
    public void NextMenu()
    {
        if(currentToggle < NavigationToggle.WORLD)
        {
            currentToggle++;
        }
        else
        {
            currentToggle = AtTheTableToggle.gameObject.activeInHierarchy ? NavigationToggle.ATTHETABLE : NavigationToggle.BUDDIES;
        }

        // Turns on the new scope's toggle first, so that ActiveNavigationToggle reads the new
        // scope back rather than the previous one.
        RefreshToggles();
        ActiveNavigationToggle();
    }

    public void PreviousMenu()
    {
        // Steps back unless already at the first available scope, in which case it wraps to WORLD.
        if((AtTheTableToggle.gameObject.activeInHierarchy && currentToggle > NavigationToggle.ATTHETABLE) || (!AtTheTableToggle.gameObject.activeInHierarchy && currentToggle > NavigationToggle.BUDDIES))
        {
            currentToggle--;
        }
        else
        {
            currentToggle = NavigationToggle.WORLD;
        }

        RefreshToggles();
        ActiveNavigationToggle();
    }

    /// <summary>
    /// Only turns the matching toggle on; it never turns the others off.
    /// </summary>
    public void RefreshToggles()
    {
        if(currentToggle == NavigationToggle.ATTHETABLE)
        {
            AtTheTableToggle.isOn = true;
        }

        if(currentToggle == NavigationToggle.BUDDIES)
        {
            BuddiesToggle.isOn = true;
        }

        if(currentToggle == NavigationToggle.CITY)
        {
            CityToggle.isOn = true;
        }

        if(currentToggle == NavigationToggle.COUNTRY)
        {
            CountryToggle.isOn = true;
        }

        if(currentToggle == NavigationToggle.WORLD)
        {
            WorldToggle.isOn = true;
        }
    }
	
	public void ChangeMenu(NavigationToggle current)
	{
        // Stays 0 in top-scores mode, so those lists are numbered from 1.
        int skippedRank = 0;

        // In case we are changing from the city list to a different one.
        if(current != NavigationToggle.CITY && _leaderboardUnknownCity != null)
        {
            // Destroy the dummy item from the list avoiding issues due of the list having more items now than when it was created.
            Destroy(_leaderboardUnknownCity);
        }

		if(current == NavigationToggle.ATTHETABLE)
        {
            HeaderTitle.text = "AT THE TABLE";
            PopulateScrollList(_playersAtTheTable);
		}
        else if(current == NavigationToggle.BUDDIES)
        {
            HeaderTitle.text = "BUDDIES";

            if (_relatedToRank)
            {
                PopulateScrollList(LimitScoresList(_playersFriends, ScoreModel.ScoreType.FRIEND, out skippedRank), skippedRank);
            }
            else
            {
                PopulateScrollList(_topPlayersFriends, skippedRank);
            }
        }
        else if(current == NavigationToggle.CITY)
        {
            string cityname = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().city;

            //If we don't know where player lives, show placeholder
            if (string.IsNullOrEmpty(cityname))
            {
                HeaderTitle.text = "CITY NOT FOUND";

                // Only instantiate the prefab once to avoid having too many prefabs instantiated in the list
                if(_leaderboardUnknownCity == null)
                {
                    _leaderboardUnknownCity = GameObject.Instantiate(LeaderboardUnknownCityPrefab);
                    _leaderboardUnknownCity.transform.SetParent(LeaderboardDialogPanel.transform, false);
                }
            }
            else
            {
                // The header shows the city text before the first comma in upper case; for
                // example, "Springfield, IL" becomes "SPRINGFIELD".
                string[] parts = cityname.Split(",".ToCharArray());
                HeaderTitle.text = parts[0].ToUpper();
            }

            if (_relatedToRank)
            {
                PopulateScrollList(LimitScoresList(_playersCity, ScoreModel.ScoreType.CITY, out skippedRank), skippedRank);
            }
            else
            {
                PopulateScrollList(_topPlayersCity, skippedRank);
            }
        }
        else if (current == NavigationToggle.COUNTRY)
        {
            // Looks up the own user's country by id and uses its name as the header.
            HeaderTitle.text = PokerIQLogic.Instance.IQFront.countriesModel.GetCountry(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().countryid.ToString()).name.ToUpper();

            if (_relatedToRank)
            {
                PopulateScrollList(LimitScoresList(_playersCountry, ScoreModel.ScoreType.COUNTRY, out skippedRank), skippedRank);
            }
            else
            {
                PopulateScrollList(_topPlayersCountry, skippedRank);
            }
        }
        else if (current == NavigationToggle.WORLD)
        {
            HeaderTitle.text = "WORLD";

            if (_relatedToRank)
            {
                PopulateScrollList(LimitScoresList(_playersWorld, ScoreModel.ScoreType.WORLD, out skippedRank), skippedRank);
            }
            else
            {
                PopulateScrollList(_topPlayersWorld, skippedRank);
            }
        }

        // Keeps the toggle for the drawn scope switched on after the redraw.
        RefreshToggles();
	}

    /// <summary>
    /// Trims a rank-related list to LEADERBOARD_LIST_LIMIT entries around the own user. It returns,
    /// through oSkippedRanks, the offset that turns list indices into real ranks.
    /// </summary>
    private IList<IQ.Player> LimitScoresList(IList<IQ.Player> aScores, ScoreModel.ScoreType aScoreType, out int oSkippedRanks)
    {
        oSkippedRanks = 0;
        int? playerPosition = null;
        // The player's true rank in this scope. For FRIEND it comes from the score model's own
        // position; otherwise it comes from cityRank, countryrank or worldrank. It stays 0 when no
        // value is found.
        int ownRank = 0;

        switch (aScoreType)
        {
            case ScoreModel.ScoreType.FRIEND:
                int? r = PokerIQLogic.Instance.IQFront.scoreModel.GetOwnPositionOnList(ScoreModel.ScoreType.FRIEND, true);
                if (r.HasValue && r.HasValue)
                {
                    ownRank = r.Value;
                }
                break;
            case ScoreModel.ScoreType.CITY:
                ownRank = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().cityRank;
                break;
            case ScoreModel.ScoreType.COUNTRY:
                ownRank = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().countryrank;
                break;
            case ScoreModel.ScoreType.WORLD:
                ownRank = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().worldrank;
                break;
        }

        // The 1-based position of the own user inside the fetched list, or null when the user is
        // absent.
        playerPosition = GetOwnPositionOnGivenList(aScores);

        // We have a position and it's more than 10, take only 15 items starting at the current player position - 10
        if(playerPosition != null && playerPosition > 10)
        {
            int playerPositionMinus10 = (int)playerPosition - 10;

            // The own user lands at slice index 9, so an offset of ownRank - 10 makes their row
            // show ownRank. Example: position 25 and ownRank 1234 skip 15 entries and give an
            // offset of 1224, so the own row shows 10 + 1224 = 1234.
            oSkippedRanks = ownRank - 10;

            return aScores.Skip(playerPositionMinus10).Take(LEADERBOARD_LIST_LIMIT).ToList();
            
        }
        else // Player is extremely close to the beginning of the list so no modification required.
        {
            if(playerPosition != null)
            {
                // Aligns list positions with real ranks; for example, position 4 and ownRank 104
                // give 100, so the rows read 101 to 115. With no position the offset stays 0.
                oSkippedRanks = ownRank - (int)playerPosition;
            }
            
            return aScores.Take(LEADERBOARD_LIST_LIMIT).ToList();
        }
    }

    /// <summary>
    /// Returns the 1-based index of the entry whose id matches the own user's, searching from the
    /// end, or null when the profile, the list or a match is missing.
    /// </summary>
    private int? GetOwnPositionOnGivenList(IList<IQ.Player> aScores)
    {
        int? ownPosition = null;
        IQ.Player profile = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser();

        if (profile != null && aScores != null)
        {

            for (int i = aScores.Count - 1; i >= 0; i--)
            {

                if (aScores[i].id == profile.id)
                {

                    ownPosition = i + 1;
                    break;
                }

            }
        }
        return ownPosition;
    }

    /// <summary>
    /// Placeholder row for the unknown city; ChangeMenu creates it and destroys it when another
    /// scope is shown.
    /// </summary>
    private GameObject _leaderboardUnknownCity;
}
