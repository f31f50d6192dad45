/*
 * Start builds one PlayerUIMapping per avatar view, indexed by seat, binds each seat's click, and
 * subscribes to the state, game-model and round-model events; OnDestroy removes the same
 * subscriptions. When a player appears, a seat controller is added as a component on that seat's
 * avatar object and kept in a dictionary keyed by seat index. Event handlers look the controller
 * up and skip seats that have none. Table-wide effects such as the dealer chip, chips flying to
 * and from the pot and card highlights are driven here directly, while per-player reactions go to
 * the controllers. After each event that changes bets, the own seat's call data is recomputed from
 * the bet stacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of the GameUI scene: shows the table, keeps one player UI controller per occupied seat
/// and passes the round and game events on to the table views and to the seat controllers. Seat
/// i of the arrays is seat index i of the game model; seats the scene has no views for are not
/// shown.
/// </summary>
public class GameUIController : MonoBehaviour, IPokerUI
{
    /// <summary>
    /// Set in Awake, so Instance is only valid once this object has awoken; a second controller's
    /// Awake would replace it.
    /// </summary>
    private static GameUIController _instance;

    [Header("Canvases")]
    public Canvas GameCanvas;
    public GraphicRaycaster GameGraphicRaycaster;

    [Header("Table")]
    public DealCardsTableView DealCardsTableView;
    public DealCardsPlayerView DealCardsPlayerView;
    public PhysicalChipStackGroupView PhysicalChipStackGroupView;
    public FlyingChipsGroupView FlyingChipsGroupView;
    public DealerAndBlindChipsGroupView DealerAndBlindChipsGroupView;
    public TableFortuneManager TableFortuneManager;
    public TableWearableManager TableWearableManager;
    public TableMeshChanger TableMeshChanger;
    /// <summary>
    /// Each gets ChangeBackground with the game's player location when the game is ready.
    /// </summary>
    public List<PlayerLocationChanger> PlayerLocationChangers = new List<PlayerLocationChanger>();

    [Header("Seats")]
    public UserAvatarView[] UserAvatarViews;
    public Player3DAvatarView[] Player3DAvatarViews;

    [Header("Own Player")]
    public OwnPlayerButtonsView OwnPlayerButtonsView;
    public OwnPlayerActionBannerGroupView OwnPlayerActionBannerGroupView;
    public RaiseSliderView RaiseSliderView;
    public GameNavigationDrawer GameNavigationDrawer;

    /// <summary>
    /// Raised when a round's winner also wins fortune items.
    /// </summary>
    public event PokerDelegates.VoidHandler FortuneWinEvent;

    /// <summary>
    /// One mapping per avatar view, with list index equal to seat index; filled only in Start.
    /// </summary>
    private List<PlayerUIMapping> _playerUIMappings = new List<PlayerUIMapping>();
    private OwnPlayerUIMapping _ownPlayerUIMapping;
    /// <summary>
    /// Seat index to the controller of the player sitting there; a seat has an entry only while it
    /// has a player UI.
    /// </summary>
    private Dictionary<int, IPlayerUIController> _playerUIControllers = new Dictionary<int, IPlayerUIController>();

    public static GameUIController Instance
    {
        get { return _instance; }
    }

    #region Mono
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Needs an object tagged UICamera in the scene at Start; if none is found, FindWithTag
        // returns null and the GetComponent call throws.
        GameCanvas.worldCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

        // Each mapping also takes the bet stack and the 3D avatar at the same index, so
        // PhysicalChipStackViews and Player3DAvatarViews must be at least as long as
        // UserAvatarViews.
        for (int i = 0; i < UserAvatarViews.Length; i++)
        {
            // Copied into a local so that each click lambda captures its own seat; capturing i
            // would give every seat the value i has after the loop ends.
            int seat = i;
            PlayerUIMapping mapping = new PlayerUIMapping();
            mapping.playerOrder = seat;
            mapping.dealCardsTableView = DealCardsTableView;
            mapping.dealCardsPlayerView = DealCardsPlayerView;
            mapping.physicalChipStackGroupView = PhysicalChipStackGroupView;
            mapping.playerBetChipStackView = PhysicalChipStackGroupView.PhysicalChipStackViews[seat];
            mapping.flyingChipsGroupView = FlyingChipsGroupView;
            mapping.userAvatarView = UserAvatarViews[seat];
            mapping.player3DAvatarView = Player3DAvatarViews[seat];
            mapping.tableFortuneManager = TableFortuneManager;
            mapping.tableWearableManager = TableWearableManager;
            _playerUIMappings.Add(mapping);

            // Assigned rather than added, so this replaces any click handler the avatar view
            // already had.
            UserAvatarViews[seat].OnAvatarClickedEvent = () => HandleSeatClicked(seat);
        }

        _ownPlayerUIMapping = new OwnPlayerUIMapping();
        _ownPlayerUIMapping.ownPlayerButtonsView = OwnPlayerButtonsView;
        _ownPlayerUIMapping.ownPlayerActionBannerGroupView = OwnPlayerActionBannerGroupView;
        _ownPlayerUIMapping.raiseSliderView = RaiseSliderView;

        // OnDestroy unsubscribes these same delegates, so PokerIQLogic.Instance must still exist
        // when this object is destroyed.
        GameNavigationDrawer.OnEmoticonSelected += PokerIQLogic.Instance.GameController.Say;
        GameNavigationDrawer.OnConsumableSelected += PokerIQLogic.Instance.GameController.Consume;

        StateEngine.StateChanged += HandleStateChanged;

        PokerIQLogic.Instance.GameModel.GameInitReadyEvent += HandleGameInitReadyEvent;
        PokerIQLogic.Instance.GameModel.GameResetEvent += HandleGameResetEvent;
        PokerIQLogic.Instance.GameModel.UserSitDownEvent += HandleUserSitDownEvent;
        PokerIQLogic.Instance.GameModel.SitDownSuccessEvent += HandleSitDownSuccessEvent;
        PokerIQLogic.Instance.GameModel.SitDownFailedEvent += HandleSitDownFailedEvent;
        PokerIQLogic.Instance.GameModel.PlayerStandUpEvent += HandlePlayerStandUpEvent;
        // Standing up yourself and leaving are handled the same way as another player standing up:
        // all three only remove that seat's UI.
        PokerIQLogic.Instance.GameModel.YouStandUpEvent += HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.PlayerLeftEvent += HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.PlayerChipsUpdatedEvent += HandlePlayerChipsUpdatedEvent;
        PokerIQLogic.Instance.GameModel.ChatEvent += HandleChatEvent;
        PokerIQLogic.Instance.GameModel.PlayerWearEvent += HandlePlayerWearEvent;
        PokerIQLogic.Instance.GameModel.PlayerConsumeEvent += HandlePlayerConsumeEvent;
        PokerIQLogic.Instance.GameModel.NotEnoughChipsEvent += HandleNotEnoughChipsEvent;
        PokerIQLogic.Instance.GameModel.FreeBuyinSuccessEvent += HandleFreeBuyinSuccessEvent;
        PokerIQLogic.Instance.GameModel.IQRoundEndedEvent += HandleIQRoundEndedEvent;

        PokerIQLogic.Instance.RoundModel.RoundStartedEvent += HandleRoundStartedEvent;
        PokerIQLogic.Instance.RoundModel.RoundRunningEvent += HandleRoundRunningEvent;
        PokerIQLogic.Instance.RoundModel.CatchupEvent += HandleCatchupEvent;
        PokerIQLogic.Instance.RoundModel.PayBlindsEvent += HandlePayBlindsEvent;
        PokerIQLogic.Instance.RoundModel.DealHandsEvent += HandleDealHandsEvent;
        PokerIQLogic.Instance.RoundModel.TurnEvent += HandleTurnEvent;
        PokerIQLogic.Instance.RoundModel.BetEvent += HandleBetEvent;
        PokerIQLogic.Instance.RoundModel.FoldEvent += HandleFoldEvent;
        PokerIQLogic.Instance.RoundModel.DealFlopEvent += HandleDealFlopEvent;
        PokerIQLogic.Instance.RoundModel.DealTurnEvent += HandleDealTurnEvent;
        PokerIQLogic.Instance.RoundModel.DealRiverEvent += HandleDealRiverEvent;
        PokerIQLogic.Instance.RoundModel.PotUpdatedEvent += HandlePotUpdatedEvent;
        PokerIQLogic.Instance.RoundModel.ShowHandEvent += HandleShowHandEvent;
        PokerIQLogic.Instance.RoundModel.WinnerEvent += HandleWinnerEvent;

        // Stays hidden until ShowUI is called; HideUI acts only while the canvas is enabled.
        HideUI();
    }

    /// <summary>
    /// Mirrors each subscription made in Start, so the models keep no delegates pointing at this
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        GameNavigationDrawer.OnEmoticonSelected -= PokerIQLogic.Instance.GameController.Say;
        GameNavigationDrawer.OnConsumableSelected -= PokerIQLogic.Instance.GameController.Consume;

        StateEngine.StateChanged -= HandleStateChanged;

        PokerIQLogic.Instance.GameModel.GameInitReadyEvent -= HandleGameInitReadyEvent;
        PokerIQLogic.Instance.GameModel.GameResetEvent -= HandleGameResetEvent;
        PokerIQLogic.Instance.GameModel.UserSitDownEvent -= HandleUserSitDownEvent;
        PokerIQLogic.Instance.GameModel.SitDownSuccessEvent -= HandleSitDownSuccessEvent;
        PokerIQLogic.Instance.GameModel.SitDownFailedEvent -= HandleSitDownFailedEvent;
        PokerIQLogic.Instance.GameModel.PlayerStandUpEvent -= HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.YouStandUpEvent -= HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.PlayerLeftEvent -= HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.PlayerChipsUpdatedEvent -= HandlePlayerChipsUpdatedEvent;
        PokerIQLogic.Instance.GameModel.ChatEvent -= HandleChatEvent;
        PokerIQLogic.Instance.GameModel.PlayerWearEvent -= HandlePlayerWearEvent;
        PokerIQLogic.Instance.GameModel.PlayerConsumeEvent -= HandlePlayerConsumeEvent;
        PokerIQLogic.Instance.GameModel.NotEnoughChipsEvent -= HandleNotEnoughChipsEvent;
        PokerIQLogic.Instance.GameModel.FreeBuyinSuccessEvent -= HandleFreeBuyinSuccessEvent;
        PokerIQLogic.Instance.GameModel.IQRoundEndedEvent -= HandleIQRoundEndedEvent;

        PokerIQLogic.Instance.RoundModel.RoundStartedEvent -= HandleRoundStartedEvent;
        PokerIQLogic.Instance.RoundModel.RoundRunningEvent -= HandleRoundRunningEvent;
        PokerIQLogic.Instance.RoundModel.CatchupEvent -= HandleCatchupEvent;
        PokerIQLogic.Instance.RoundModel.PayBlindsEvent -= HandlePayBlindsEvent;
        PokerIQLogic.Instance.RoundModel.DealHandsEvent -= HandleDealHandsEvent;
        PokerIQLogic.Instance.RoundModel.TurnEvent -= HandleTurnEvent;
        PokerIQLogic.Instance.RoundModel.BetEvent -= HandleBetEvent;
        PokerIQLogic.Instance.RoundModel.FoldEvent -= HandleFoldEvent;
        PokerIQLogic.Instance.RoundModel.DealFlopEvent -= HandleDealFlopEvent;
        PokerIQLogic.Instance.RoundModel.DealTurnEvent -= HandleDealTurnEvent;
        PokerIQLogic.Instance.RoundModel.DealRiverEvent -= HandleDealRiverEvent;
        PokerIQLogic.Instance.RoundModel.PotUpdatedEvent -= HandlePotUpdatedEvent;
        PokerIQLogic.Instance.RoundModel.ShowHandEvent -= HandleShowHandEvent;
        PokerIQLogic.Instance.RoundModel.WinnerEvent -= HandleWinnerEvent;
    }
    #endregion

    #region IPokerUI
    /// <summary>
    /// The enabled canvas works as an "already shown" flag, as in the lobby.
    /// </summary>
    public void ShowUI()
    {
        if (GameCanvas.enabled)
        {
            return;
        }

        SELRANEX.Debug.Log("GameUIController::ShowUI", SELRANEX.Debug.cat.UI);
        // Canvas and raycaster are toggled together, so a hidden UI neither draws nor takes
        // clicks.
        GameCanvas.enabled = true;
        GameGraphicRaycaster.enabled = true;
    }

    public void HideUI()
    {
        // Returns early when the UI is already hidden, so repeated state changes away from GAME do
        // nothing more.
        if (!GameCanvas.enabled)
        {
            return;
        }

        GameCanvas.enabled = false;
        GameGraphicRaycaster.enabled = false;
    }
    #endregion

    #region Seats
    /// <summary>
    /// The own user's seat gets the own player controller with the action buttons; a seat that
    /// already has a controller keeps it.
    /// </summary>
    private void AddPlayerUI(Player aPlayer, long aChips)
    {
        // Ignores negative seats, seats past the mapping list, and seats that already have a
        // controller. A second add for an occupied seat, whichever event sends it, therefore keeps
        // the first controller and its chip amount.
        if (aPlayer.index < 0 || aPlayer.index >= _playerUIMappings.Count || _playerUIControllers.ContainsKey(aPlayer.index))
        {
            return;
        }

        PlayerUIMapping mapping = _playerUIMappings[aPlayer.index];
        IPlayerUIController controller;
        // Compared by user id, not by seat, so the own controller goes to whichever seat the own
        // user takes.
        if (aPlayer.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
        {
            // The controller lives as a component on the seat's avatar object; the own one is
            // given the shared buttons, banner and raise slider before AddPlayer.
            OwnPlayerUIController ownController = mapping.userAvatarView.gameObject.AddComponent<OwnPlayerUIController>();
            ownController.SetOwnPlayerUIMapping(_ownPlayerUIMapping);
            controller = ownController;
        }
        else
        {
            controller = mapping.userAvatarView.gameObject.AddComponent<OtherPlayerUIController>();
        }

        // Stored before AddPlayer runs, so a lookup made during AddPlayer already finds this seat.
        _playerUIControllers[aPlayer.index] = controller;
        controller.AddPlayer(aPlayer, mapping, aChips);
    }

    private void RemovePlayerUI(int aIndex)
    {
        IPlayerUIController controller;
        if (!_playerUIControllers.TryGetValue(aIndex, out controller))
        {
            return;
        }

        // Removed from the dictionary before RemovePlayer, so lookups during teardown no longer
        // find this controller.
        _playerUIControllers.Remove(aIndex);
        controller.RemovePlayer();
    }

    private void RemoveAllPlayerUIs()
    {
        // Keys are copied first because RemovePlayerUI removes entries, and changing a Dictionary
        // while enumerating it throws.
        foreach (int index in new List<int>(_playerUIControllers.Keys))
        {
            RemovePlayerUI(index);
        }
    }

    /// <summary>
    /// Null for a seat nobody sits on, or one the scene has no views for.
    /// </summary>
    private IPlayerUIController GetPlayerUIController(int aIndex)
    {
        // On a miss TryGetValue leaves controller null, and that null is returned.
        IPlayerUIController controller;
        _playerUIControllers.TryGetValue(aIndex, out controller);
        return controller;
    }

    /// <summary>
    /// A spectator clicking a free seat gets the buy-in dialog, and sits down there with the
    /// chips chosen.
    /// </summary>
    private void HandleSeatClicked(int aIndex)
    {
        // Acts only while spectating and only for an empty slot; in every other case a click on an
        // avatar does nothing.
        if (!PokerIQLogic.Instance.GameModel.IsSpectating || PokerIQLogic.Instance.GameModel.PlayerAtSlot(aIndex) != null)
        {
            return;
        }

        // With zero chips needed, the room minimum stays at the level's minchips whenever that
        // minimum is not negative.
        BuyInParameters parameters = CreateBuyInParameters(0);
        // aIndex is captured, so the chosen chips go to the seat that was clicked.
        parameters.ChipsSelectedEvent = aBuyIn => PokerIQLogic.Instance.GameController.SitDown(aIndex, aBuyIn);
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.BuyIn, parameters);
    }

    /// <summary>
    /// The table level's buy-in range, raised to aChipsNeeded when that is more, against the
    /// chips the player has in storage.
    /// </summary>
    private BuyInParameters CreateBuyInParameters(long aChipsNeeded)
    {
        Level level = PokerIQLogic.Instance.LobbyModel.GetLevel(PokerIQLogic.Instance.GameModel.Level);
        BuyInParameters parameters = new BuyInParameters();
        // Example: minchips 1000 with aChipsNeeded 2500 gives RoomMinimum 2500, while aChipsNeeded
        // 400 keeps 1000; the maximum is always the level's maxchips.
        parameters.RoomMinimum = System.Math.Max(level.minchips, aChipsNeeded);
        parameters.RoomMaximum = level.maxchips;
        parameters.PlayerChips = PokerIQLogic.Instance.PlayerModel.OwnChipsInStorage;
        return parameters;
    }

    /// <summary>
    /// Tells the own seat how much it has to call: the highest other bet on the table less its
    /// own bet, capped by the chips it has left.
    /// </summary>
    private void UpdateOwnPreSelectedButtonData()
    {
        // The as-cast yields null both for an empty own slot and for a seat holding another
        // player's controller, and in either case there is nothing to update.
        OwnPlayerUIController ownController = GetPlayerUIController(PokerIQLogic.Instance.GameModel.OwnSlot) as OwnPlayerUIController;
        if (ownController == null)
        {
            return;
        }

        // Scans every seat mapping, occupied or not, except the own slot. Example: other stacks
        // hold 200 and 500 and the own stack holds 200, so the controller gets 500, 200 and the
        // own avatar's ChipAmount.
        long otherMaxBet = 0;
        foreach (PlayerUIMapping mapping in _playerUIMappings)
        {
            if (mapping.playerOrder != PokerIQLogic.Instance.GameModel.OwnSlot)
            {
                otherMaxBet = System.Math.Max(otherMaxBet, mapping.playerBetChipStackView.chipCount);
            }
        }

        // This line is reached only when OwnSlot has a controller, and AddPlayerUI creates
        // controllers only for indexes inside the mapping list, so the index is in range.
        PlayerUIMapping ownMapping = _playerUIMappings[PokerIQLogic.Instance.GameModel.OwnSlot];
        ownController.HandlePreSelectedButtonData(otherMaxBet, ownMapping.playerBetChipStackView.chipCount, ownMapping.userAvatarView.ChipAmount);
    }
    #endregion

    #region Table
    private void ResetTableViews()
    {
        // Clears cards, bet stacks, flying chips, dealer and blind chips and the own action
        // banner; used at the start of each round and when the game initialises or resets.
        DealCardsTableView.ResetView();
        DealCardsPlayerView.ResetView();
        PhysicalChipStackGroupView.ResetView();
        FlyingChipsGroupView.ResetView();
        DealerAndBlindChipsGroupView.ForceHideAll();
        OwnPlayerActionBannerGroupView.ResetView();
    }

    private void ShowDealerChip(int aDealerIndex)
    {
        DealerAndBlindChipsGroupView.ForceHideAll();
        // All markers are hidden first, so only the new dealer's seat shows the chip; an index
        // outside the views, such as a negative one, leaves no marker shown.
        if (aDealerIndex >= 0 && aDealerIndex < DealerAndBlindChipsGroupView.DealerAndBlindChipsViews.Length)
        {
            DealerAndBlindChipsGroupView.DealerAndBlindChipsViews[aDealerIndex].ShowDealerChip = true;
            DealerAndBlindChipsGroupView.DealerAndBlindChipsViews[aDealerIndex].UpdateLayout();
        }
    }

    /// <summary>
    /// The bets of the betting step fly into the main pot and the bet stacks empty.
    /// </summary>
    private void MoveBetsToPot()
    {
        foreach (PlayerUIMapping mapping in _playerUIMappings)
        {
            // Only stacks holding chips fly, and each is reset right after its flight starts, so a
            // second call in a row flies nothing.
            if (mapping.playerBetChipStackView.chipCount > 0)
            {
                FlyingChipsGroupView.PlayBetStackToMainPotAnimation(mapping.playerOrder, mapping.playerBetChipStackView.chipCount);
                mapping.playerBetChipStackView.ResetView();
            }
        }
    }

    private void DealTableCard()
    {
        // Each community card is passed to every seat controller in the dictionary.
        foreach (IPlayerUIController controller in _playerUIControllers.Values)
        {
            controller.DealTableCard();
        }
    }
    #endregion

    #region Game Events
    private void HandleStateChanged(string aOldState, string aNewState)
    {
        // Any state other than GAME hides the UI; entering GAME does not show it from here.
        if (aNewState != StateEngine.GAME)
        {
            HideUI();
        }
    }

    private void HandleGameInitReadyEvent()
    {
        SELRANEX.Debug.Log("GameUIController::HandleGameInitReadyEvent", SELRANEX.Debug.cat.UI);
        // The background is chosen from the player location, and the table mesh from both that
        // location and the tier of the table's level.
        int playerLocation = PokerIQLogic.Instance.GameModel.PlayerLocation;
        foreach (PlayerLocationChanger changer in PlayerLocationChangers)
        {
            changer.ChangeBackground(playerLocation);
        }
        TableMeshChanger.ChangeMesh(playerLocation, PokerIQLogic.Instance.LobbyModel.GetLevel(PokerIQLogic.Instance.GameModel.Level).tierid);

        // Old seat controllers and table views are cleared before rebuilding, so a repeated init
        // starts from an empty table; AddPlayerUI skips players whose index has no mapping.
        RemoveAllPlayerUIs();
        ResetTableViews();
        foreach (Player player in PokerIQLogic.Instance.GameModel.Players.Values)
        {
            AddPlayerUI(player, player.chips);
        }
    }

    private void HandleGameResetEvent()
    {
        RemoveAllPlayerUIs();
        ResetTableViews();
    }

    private void HandleUserSitDownEvent(Player aPlayer, long aChips)
    {
        AddPlayerUI(aPlayer, aChips);
    }

    private void HandleSitDownSuccessEvent(int aIndex, long aChips)
    {
        // Uses the model's OwnPlayer and its stored index rather than aIndex to pick the seat.
        AddPlayerUI(PokerIQLogic.Instance.GameModel.OwnPlayer, aChips);
    }

    private void HandleSitDownFailedEvent()
    {
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Generic, new GenericParameters("Could not sit down at this seat. Please try another one."));
    }

    private void HandlePlayerStandUpEvent(int aIndex, Player aPlayer)
    {
        // The seat index alone decides what is removed; aPlayer is not used, and an index without
        // a controller is ignored.
        RemovePlayerUI(aIndex);
    }

    private void HandlePlayerChipsUpdatedEvent(int aIndex, long aAmount)
    {
        // Chip updates for seats that have no controller are dropped.
        IPlayerUIController controller = GetPlayerUIController(aIndex);
        if (controller != null)
        {
            controller.HandlePlayerChipsUpdatedEvent(aAmount);
        }
    }

    /// <summary>
    /// aUserID is not used; the smiley goes to the controller at aIndex, if there is one.
    /// </summary>
    private void HandleChatEvent(int aUserID, int aIndex, int aSmiley)
    {
        IPlayerUIController controller = GetPlayerUIController(aIndex);
        if (controller != null)
        {
            controller.HandleChatEvent(aSmiley);
        }
    }

    private void HandlePlayerWearEvent(int aItemID, Player aPlayer)
    {
        IPlayerUIController controller = GetPlayerUIController(aPlayer.index);
        if (controller != null)
        {
            controller.HandlePlayerWearEvent(aItemID);
        }
    }

    private void HandlePlayerConsumeEvent(int aItemID, IList<Player> aAffectedPlayers, Player aConsumingPlayer)
    {
        // Each affected player who has a seat UI shows the effect, and the consuming player is
        // passed along to each of them.
        foreach (Player player in aAffectedPlayers)
        {
            IPlayerUIController controller = GetPlayerUIController(player.index);
            if (controller != null)
            {
                controller.HandlePlayerConsumeEvent(aItemID, aConsumingPlayer);
            }
        }
    }

    /// <summary>
    /// The seated player ran out of chips: the rebuy dialog counts aSeconds down before the
    /// server stands the player up, and the chips chosen are added to the game.
    /// </summary>
    private void HandleNotEnoughChipsEvent(long aChipsNeeded, int aSeconds)
    {
        BuyInParameters parameters = CreateBuyInParameters(aChipsNeeded);
        parameters.RebuySeconds = aSeconds;
        // Unlike the seat-click dialog, the chosen amount goes to AddChipsToGame instead of
        // SitDown.
        parameters.ChipsSelectedEvent = PokerIQLogic.Instance.GameController.AddChipsToGame;
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.BuyIn, parameters, true);
    }

    private void HandleFreeBuyinSuccessEvent(long aAmount)
    {
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ClaimChipsAnimation, new ClaimChipsAnimationParameters(aAmount));
    }

    private void HandleIQRoundEndedEvent()
    {
        // Iterates over a copy, so the dictionary can change while controllers handle the end of
        // the round without breaking the loop.
        foreach (IPlayerUIController controller in new List<IPlayerUIController>(_playerUIControllers.Values))
        {
            controller.HandleRoundEndedEvent();
        }
    }
    #endregion

    #region Round Events
    private void HandleRoundStartedEvent(string aRoundID, int aDealerIndex)
    {
        // The table is reset before the dealer chip is placed, because ResetTableViews hides every
        // dealer and blind chip.
        ResetTableViews();
        ShowDealerChip(aDealerIndex);
        foreach (IPlayerUIController controller in _playerUIControllers.Values)
        {
            controller.HandleRoundStartedEvent(aRoundID, aDealerIndex);
        }
    }

    private void HandleRoundRunningEvent(int aDealerIndex)
    {
        ShowDealerChip(aDealerIndex);
    }

    /// <summary>
    /// Joining a running round: the board and the seats' cards are put in place without
    /// animation, with the bets already made.
    /// </summary>
    private void HandleCatchupEvent(int aDealerIndex, IList<Card> aCardsOnTable, IList<Playing> aPlayerStates)
    {
        // Cards and bets are restored directly from the snapshot; player states whose index falls
        // outside the mapping list are skipped.
        ShowDealerChip(aDealerIndex);
        DealCardsTableView.DealTableCardsWithoutAnimation(aCardsOnTable);
        foreach (Playing playerState in aPlayerStates)
        {
            if (playerState.index < 0 || playerState.index >= _playerUIMappings.Count)
            {
                continue;
            }

            DealCardsPlayerView.DealPlayerCardsWithoutAnimation(playerState.index, playerState.fold, PokerIQLogic.Instance.GameModel.OwnSlot);
            if (playerState.bet > 0)
            {
                // A bet that was already made is placed on the seat's stack as a Call, whatever
                // action produced it.
                _playerUIMappings[playerState.index].playerBetChipStackView.AddChipsWithAnimation(PlayerActions.PlayerAction.Call, playerState.bet);
            }
        }
    }

    private void HandlePayBlindsEvent(IList<Blind> aBlinds)
    {
        foreach (Blind blind in aBlinds)
        {
            IPlayerUIController controller = GetPlayerUIController(blind.index);
            if (controller != null)
            {
                controller.HandlePayBlindsEvent(blind.amount, blind.big, blind.firstround);
            }
        }
        // The own call data is recomputed after the blinds are passed to the seat controllers.
        UpdateOwnPreSelectedButtonData();
    }

    /// <summary>
    /// Each seat in aToPlayers gets two cards, dealt one round of seats at a time.
    /// </summary>
    private void HandleDealHandsEvent(IList<int> aToPlayers, IList<Card> aOwnCards)
    {
        // The seat list is doubled to give the dealing order. Example: seats 0, 2, 5 become 0, 2,
        // 5, 0, 2, 5, so each seat gets its first card before any seat gets its second.
        List<int> playerOrderList = new List<int>(aToPlayers);
        playerOrderList.AddRange(aToPlayers);
        DealCardsPlayerView.DealPlayerCards(playerOrderList, aOwnCards, PokerIQLogic.Instance.GameModel.OwnSlot);

        foreach (int index in aToPlayers)
        {
            IPlayerUIController controller = GetPlayerUIController(index);
            if (controller != null)
            {
                controller.HandleDealHandsEvent();
            }
        }
        UpdateOwnPreSelectedButtonData();
    }

    private void HandleTurnEvent(int aPlayerIndex, int aSeconds, long aMinBet, long aMaxBet, long aMaxFortuneBet, IList<long> aSuggestedRaiseBets, int aTurnMessageID)
    {
        IPlayerUIController controller = GetPlayerUIController(aPlayerIndex);
        if (controller != null)
        {
            // aTurnMessageID is not passed on; the turn limits go only to the controller of the
            // seat whose turn it is.
            controller.HandleTurnEvent(aSeconds, aMinBet, aMaxBet, aMaxFortuneBet, aSuggestedRaiseBets);
        }
    }

    private void HandleBetEvent(int aPlayerIndex, long aBetAmount, List<FortuneItemsCount> aFortuneItems, bool aIsRaise, bool aOutOfTime)
    {
        IPlayerUIController controller = GetPlayerUIController(aPlayerIndex);
        if (controller != null)
        {
            controller.HandleBetEvent(aBetAmount, aFortuneItems, aIsRaise, aOutOfTime);
        }
        // Recomputed after every bet, even when the betting seat has no controller.
        UpdateOwnPreSelectedButtonData();
    }

    private void HandleFoldEvent(int aPlayerIndex, bool aOutOfTime)
    {
        IPlayerUIController controller = GetPlayerUIController(aPlayerIndex);
        if (controller != null)
        {
            controller.HandleFoldEvent(aOutOfTime);
        }

        // The own fold banner is shown from here whenever the folding seat is the own slot,
        // whether or not a controller was found.
        if (aPlayerIndex == PokerIQLogic.Instance.GameModel.OwnSlot)
        {
            OwnPlayerActionBannerGroupView.ShowBanner(OwnPlayerActionBannerGroupView.FoldBannerView);
        }
    }

    private void HandleDealFlopEvent(IList<Card> aCards)
    {
        // The card animation runs as a coroutine on this object, so it stops if this object is
        // disabled or destroyed. The controllers are told at once, not when the animation ends.
        StartCoroutine(DealCardsTableView.DealFlopCardsCoroutine(aCards));
        DealTableCard();
    }

    private void HandleDealTurnEvent(Card aCard)
    {
        StartCoroutine(DealCardsTableView.DealTurnCardCoroutine(aCard));
        DealTableCard();
    }

    private void HandleDealRiverEvent(Card aCard)
    {
        StartCoroutine(DealCardsTableView.DealRiverCardCoroutine(aCard));
        DealTableCard();
    }

    private void HandlePotUpdatedEvent(MainPot aMainPot, IList<SidePot> aSidePots)
    {
        // Every pot update sweeps all bet stacks into the main pot; neither pot argument is read.
        MoveBetsToPot();
        UpdateOwnPreSelectedButtonData();
    }

    private void HandleShowHandEvent(int aPlayerIndex, IList<Card> aCards)
    {
        IPlayerUIController controller = GetPlayerUIController(aPlayerIndex);
        if (controller != null)
        {
            controller.HandleShowHandEvent(aCards);
        }
    }

    /// <summary>
    /// The bets go to the pot, the pot to each winner, and the winning cards light up.
    /// </summary>
    private void HandleWinnerEvent(IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems,
        int aTotalPotSize, float aRakeAmount, int? aSidepot)
    {
        // Sweeps any bets still on the stacks first; after a pot update the stacks are already
        // empty, so nothing flies a second time.
        MoveBetsToPot();
        foreach (int index in aWinnerIndexes)
        {
            if (index >= 0 && index < _playerUIMappings.Count)
            {
                // Each winner gets a flight of the full aWinAmount. Example: two winners with
                // aWinAmount 300 start two flights of 300.
                FlyingChipsGroupView.PlayMainPotToChipStackAnimation(index, aWinAmount);
            }
        }

        if (aWinnerCards != null && aWinnerCards.pokerhand != null)
        {
            // Missing kicker cards become an empty list, so the highlight still runs with the hand
            // alone.
            List<Card> kickerCards = aWinnerCards.kickercards != null ? aWinnerCards.kickercards : new List<Card>();
            DealCardsTableView.HighlightCards(aWinnerCards.pokerhand, kickerCards);
            DealCardsPlayerView.HighlightCards(aWinnerCards.pokerhand, kickerCards);
        }

        // Raised only when extra items came with the win and at least one handler is subscribed.
        if (aExtraItems != null && aExtraItems.Count > 0 && FortuneWinEvent != null)
        {
            FortuneWinEvent();
        }

        // The main pot's winner is revealed once every view has taken this winner.
        if (aSidepot == null)
        {
            // A null aSidepot marks the main pot's winner event; side-pot winner events reveal
            // nothing from here.
            StartCoroutine(RevealWinner());
        }
    }

    private IEnumerator RevealWinner()
    {
        // Yielding null resumes on the next frame, after the rest of this frame's updates have
        // run.
        yield return null;
        UIEventManager.Instance.FireWinnerRevealed();
    }
    #endregion
}
