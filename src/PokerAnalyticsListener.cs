/*
 * Turns game, lobby, shop, dialog and connection events into analytics events and debug logs.
 * Start subscribes every handler once, and DontDestroyOnLoad keeps the listener alive across scene
 * loads. When the lobby reports it is ready for a game, a coroutine begins sampling frame rate and
 * reporting it to the server. The _freeItemSpawned flag is shared between the round-start and
 * pot-update handlers, so at most one free-item spawn is reported per round. Own-user changes
 * switch Mixpanel logging on and install a callback that adds level and chips to outgoing data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IQ;

public class PokerAnalyticsListener : MonoBehaviour {

    /// <summary>
    /// Cleared by HandleRoundStartedEvent and set by HandlePotUpdatedEvent, so repeated pot updates
    /// in one round report a spawn only once.
    /// </summary>
    bool _freeItemSpawned;
    bool _tokenSent;
    
	void Start () {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::Start");
        // The listener must outlive scene changes, because the event subscriptions below are made
        // here and nowhere else.
        DontDestroyOnLoad(this);

        PokerIQLogic.Instance.GameModel.GameInitReadyEvent += HandleGameInitReadyEvent;
        PokerIQLogic.Instance.RoundModel.RoundStartedEvent += HandleRoundStartedEvent;
        PokerIQLogic.Instance.RoundModel.PotUpdatedEvent += HandlePotUpdatedEvent;
        PokerIQLogic.Instance.RoundModel.DealHandsEvent += HandleDealHandsEvent;
        PokerIQLogic.Instance.GameModel.SitDownSuccessEvent += HandleSitDownSuccessEvent;
        PokerIQLogic.Instance.LobbyModel.ReadyForGameEvent += HandleReadyForGameEvent;
        PokerIQLogic.Instance.CommonController.BuyFreeProductSuccessEvent += HandleBuyFreeProductSuccessEvent;
        PokerIQLogic.Instance.GameController.SayRequestEvent += HandleSayRequestEvent;
        PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated += HandleDailyChallengesUpdated;

        PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandleChangedEvent;
        PokerIQLogic.Instance.IQFront.productManager.PurchaseSuccessEvent += HandlePurchaseSuccessEvent;
        PokerIQLogic.Instance.IQFront.errorManager.ErrorEvent += HandleErrorEvent;
        PokerIQLogic.Instance.IQFront.authenticationModel.DisconnectedEvent += HandleDisconnectedEvent;
        DialogManager.ShowDialogEvent += HandleShowDialogEvent;
    }

    private void Update() {
    }

    #region Lobby events
    void HandleReadyForGameEvent() {
        // ready for game is dispatched when the initialisation process is finished
        PokerIQLogic.Instance.LobbyModel.ReadyForGameEvent -= HandleReadyForGameEvent;
        StartCoroutine(StatsSender());
    }

    /// <summary>
    /// Counts frames over collectPeriod seconds, reports the rounded average, then waits interval
    /// seconds, so one sample is taken about every 305 seconds. Example: frame count 1000 before
    /// the wait and 1290 after gives 290 / 5 = 58 fps.
    /// </summary>
    IEnumerator StatsSender() {

        const int collectPeriod = 5; // Sample over this many seconds to smooth the result.
        const int interval = 300; // How often, in seconds, to send a statistic to the server
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::StatsSender Sending FPS statistics every {0} seconds (sample time: {1})", interval, collectPeriod);

        // The online check runs only before each sample. Once the server is offline the coroutine
        // ends, and nothing in this class starts it again.
        while (PokerIQLogic.Instance.IQFront.server.IsOnline) {
            int framesStart = Time.frameCount;

            yield return new WaitForSeconds((float)collectPeriod);

            int framesEnd = Time.frameCount;

            // Dividing by a float keeps the fraction before rounding, so 292 frames gives 58.4,
            // which rounds to 58.
            int framesPerSecond = Mathf.RoundToInt((framesEnd - framesStart) / (float)collectPeriod);

            SELRANEX.Debug.LogDebugFormat("PokerAnalyticsListener::StatsSender: Tracking FPS (fps: {0})", framesPerSecond);

            PokerIQLogic.Instance.IQFront.logController.ClientStat("fps", framesPerSecond);

            yield return new WaitForSeconds((float)interval);
        }
    }
    #endregion // Lobby events

    #region Dialog Events
    /// <summary>
    /// Sends a ShowDialog event with the dialog's enum name. ShopContent is added only when the
    /// parameters are exactly ShopSingleProductParameters, because GetType() equality does not
    /// match subclasses. Enum.GetName returns null for values the enum does not define.
    /// </summary>
    void HandleShowDialogEvent(DialogUIControllerActual.DialogsAvailable aType, PokerDialogParameters aParams = null, bool aForceOnTop = false) {
        AnalyticsObject analyticsObject = new AnalyticsObject("ShowDialog", null, null);
        analyticsObject.AddProperty("DialogType", System.Enum.GetName(typeof(DialogUIControllerActual.DialogsAvailable), aType));
        if (aParams != null && aParams.GetType() == typeof(ShopSingleProductParameters)) {
            ShopSingleProductParameters param = (ShopSingleProductParameters)aParams;
            analyticsObject.AddProperty("ShopContent", System.Enum.GetName(typeof(PokerBundleManager.BundleIDKeys), param.ShopContent));
        }
        SELRANEXAnalytics.SendEventAll(analyticsObject, false);
    }
    #endregion // Dialog Events

    #region Game Events
    void HandleGameInitReadyEvent() {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandleGameInitReadyEvent");
        // Tier and location names are looked up from the lobby by the game's current level and
        // location ids.
        string tierName = PokerIQLogic.Instance.LobbyModel.GetLevel(PokerIQLogic.Instance.GameModel.Level).tiername;
        string locationName = PokerIQLogic.Instance.LobbyModel.GetPlayerLocation(PokerIQLogic.Instance.GameModel.PlayerLocation).name;
        int playersOnTable = PokerIQLogic.Instance.GameModel.Players.Count();
        int playersSpectating = PokerIQLogic.Instance.GameModel.Spectators.Count();
        //Play spread: "LocationName.Tier" (unlimited combinations)
        string playSpread = locationName + "." + tierName;

        SELRANEX.Debug.LogFormat(" - BigBlind: {0}", PokerIQLogic.Instance.GameModel.BigBlind);
        SELRANEX.Debug.LogFormat(" - Tier: {0}", tierName);
        SELRANEX.Debug.LogFormat(" - PlayerLocation: {0}", locationName);
        SELRANEX.Debug.LogFormat(" - playersOnTable: {0}", playersOnTable);
        SELRANEX.Debug.LogFormat(" - playersSpectating: {0}", playersSpectating);

        // BigBlind is sent as a prefixed string, so a big blind of 200 becomes "BB200".
        // LocationAndTier joins location and tier with a dot, giving values such as "LocA.T1".
        SELRANEXAnalytics.SendEventAll("TableOpened", new Dictionary<string, object> {
            { "BigBlind", "BB" + PokerIQLogic.Instance.GameModel.BigBlind },
            { "LocationAndTier", playSpread }
        });
    }

    void HandleSitDownSuccessEvent(int aIndex, long aChips) {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandleSitDownSuccessEvent");
        SELRANEX.Debug.LogFormat(" - chips: {0}", aChips);
    }

    void HandleRoundStartedEvent(string aRoundID, int aDealerIndex) {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandleRoundStartedEvent");
        SELRANEXAnalytics.SendEventAll("RoundStarted");
        // Resetting here lets the next round report its own free-item spawn.
        _freeItemSpawned = false;
    }

    /// <summary>
    /// Reads the fortune and gold item ids from the main pot's freespawn. A spawn is reported only
    /// while no spawn has been seen this round, and a fortune wins over a gold item. Example:
    /// fortuneitem 7 with golditem 3 reports only fortune 7, and later updates in the same round
    /// report nothing.
    /// </summary>
    void HandlePotUpdatedEvent(MainPot aMainPot, IList<SidePot> aSidePots) {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandlePotUpdatedEvent");
        int fortuneID = 0;
        int goldItemId = 0;
        // check for free items
        if (aMainPot.freespawn != null && aMainPot.freespawn.fortuneitem > 0) {
            fortuneID = aMainPot.freespawn.fortuneitem;
        }
        if (aMainPot.freespawn != null && aMainPot.freespawn.golditem > 0) {
            goldItemId = aMainPot.freespawn.golditem;
        }
        if (!_freeItemSpawned) {
            if (fortuneID > 0 || goldItemId > 0) {
                // Set before the lookup, so this round will not report again even if the lookup or
                // send fails.
                _freeItemSpawned = true;
                if (fortuneID > 0) {
                    Fortune fortune = PokerIQLogic.Instance.FortuneModel.GetFortune(fortuneID);
                    HandleFortuneSpawned(fortune);
                }
                else if (goldItemId > 0) {
                    GoldItem goldItem = PokerIQLogic.Instance.FortuneModel.GetGoldItem(goldItemId);
                    HandleGoldItemSpawned(goldItem);
                }
            }
        }
    }

    void HandleFortuneSpawned(Fortune aFortune) {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandleFortuneSpawned");
        SELRANEX.Debug.LogFormat(" - fortune type: {0}, name: {1}", aFortune.type, aFortune.name);
        SELRANEXAnalytics.SendEventAll("TableFortuneSpawned", new Dictionary<string, object> {
            { "Rarity", aFortune.type.ToString() },
            { "Name", aFortune.name.ToString() }
        });
    }

    void HandleGoldItemSpawned(GoldItem aGoldItem) {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandleGoldItemSpawned");
        SELRANEX.Debug.LogFormat(" - gold item type: {0}, name: {1}", aGoldItem.type, aGoldItem.name);
        SELRANEXAnalytics.SendEventAll("TableGoldItemSpawned", new Dictionary<string, object> {
            { "Rarity", aGoldItem.type.ToString() },
            { "Name", aGoldItem.name.ToString() }
        });
    }

    void HandleDealHandsEvent(IList<int> aToPlayers, IList<Card> aOwnCards) {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandleDealHandsEvent");
    }
    #endregion // Game Events

    #region IQ Events
    void HandlePurchaseSuccessEvent(Bundle aBundle, string aSource) {
        // Chip count, purchase source and a first-purchase flag go out as "Bought chips". The
        // bundle's price is then sent separately as a transaction.
        long chipsInBundle = PokerMisc.CountChipsInBundle(aBundle);
        Dictionary<string, object> purchaseInfo = new Dictionary<string, object>();
        purchaseInfo.Add("chips", chipsInBundle);
        purchaseInfo.Add("source", aSource);
        // first_time is true when the own user's lastPurchase equals 0 at the moment this event is
        // handled.
        purchaseInfo.Add("first_time", PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().lastPurchase == 0);

        SELRANEXAnalytics.SendEventAll("Bought chips", purchaseInfo);
        float price = 0;
        // If the price string does not parse, TryParse leaves price at 0, so the transaction is
        // still sent, with a zero amount.
        float.TryParse(aBundle.price, out price);
        SELRANEXAnalytics.SendTransactionAll(aBundle.id, (decimal)price, aBundle.currency);
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandlePurchaseSuccessEvent, {0}, {1}, {2}", aBundle.id, price, aBundle.currency);
    }

    void HandleBuyFreeProductSuccessEvent(int aProductID, long aChipsAdded, int aGoldAdded, int aWaitSecondsLeft) {
        SELRANEXAnalytics.SendEventAll("ShopFreeChipsClaimed");
    }

    void HandleSayRequestEvent(AServSayRequest aSayRequest) {
        SELRANEX.Debug.LogFormat("PokerAnalyticsListener::HandleSayRequestEvent (smiley: {0})", aSayRequest.smiley);
        // Converts the emoticon id from the request into its catalogue name, and that name is what
        // gets reported.
        EmoticonItem emote = PokerIQLogic.Instance.FortuneModel.GetEmoticonByID(aSayRequest.smiley);
        SELRANEX.Debug.LogFormat(" - emoticon name: {0}", emote.name);
        SELRANEXAnalytics.SendEventAll("EmoticonSent", new Dictionary<string, object> {
            { "Name", emote.name }
        });
    }

    void HandleDisconnectedEvent(int aCode, string aReason, string aMessage, bool aDisconnect) {
        // Disconnects are reported through the error path with method "disconnected" and the
        // message built as "reason: message".
        HandleErrorEvent("disconnected", aCode, string.Format("{0}: {1}", aReason, aMessage));
    }

    /// <summary>
    /// Every error, including disconnects, is sent as one "error" event with method, code and
    /// message properties.
    /// </summary>
    void HandleErrorEvent(string aMethod, int aErrorCode, string aErrorMessage) {
        Dictionary<string, object> errorInfo = new Dictionary<string, object>();
        errorInfo.Add("method", aMethod);
        errorInfo.Add("error_code", aErrorCode);
        errorInfo.Add("error_message", aErrorMessage);

        SELRANEXAnalytics.SendEventAll("error", errorInfo, true);
    }
    #endregion // IQ Events

    void HandleWinnerEvent(IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems, int aTotalPotSize, float aRakeAmount, int? aSidepot) {
        // Reports a win only when the player's own slot is among the winner indexes. Wins by other
        // seats send nothing.
        if (aWinnerIndexes.Contains(PokerIQLogic.Instance.GameModel.OwnSlot)) {
            Dictionary<string, object> winInfo = new Dictionary<string, object>();
            winInfo.Add("rake", aRakeAmount);
            winInfo.Add("hand", Score.getTypeAsString(aWinningHand));
            winInfo.Add("winAmount", aWinAmount);
            winInfo.Add("extraGold", aExtraGold);
            winInfo.Add("potsize", aTotalPotSize);

            SELRANEXAnalytics.SendEventAll("Win", winInfo);
        }
    }

    void HandleChangedEvent(PlayersModel.KeyType changedKey) {
        // Editor sessions return early, so neither the Mixpanel mode nor the base-data callback is
        // changed in the editor.
        if (Application.isEditor) {
            return;
        }
        if (changedKey != PlayersModel.KeyType.ownUser) {
            return;
        }
        // This only switches Mixpanel logging on. A false flag leaves whatever mode was already
        // set.
        if (PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().mixpanel) {
            SELRANEX.Debug.Log("Enabling Mixpanel logging.");
            SELRANEXAnalytics.MixpanelMode = SELRANEXAnalytics.MixpanelModes.Enabled;
        }
        Mixpanel.PeopleSet();
        // The callback is assigned again on each own-user change. Because it is a method
        // reference, it reads live values each time it is called.
        Mixpanel.BaseDataFunction = BaseDataFunction;
    }

    /// <summary>
    /// Builds a new dictionary on every call, holding the current game level and the player's own
    /// total chips.
    /// </summary>
    Dictionary<string, object> BaseDataFunction() {

        Dictionary<string, object> baseData = new Dictionary<string, object>() {
            { "level", PokerIQLogic.Instance.GameModel.Level },
            { "chips", PokerIQLogic.Instance.PlayerModel.OwnChipsTotal }
        };
        return baseData;

    }

    void HandleDailyChallengesUpdated(bool aValue) {

        foreach (AServDailyChallengesResponse.DailyChallengeInfo info in PokerIQLogic.Instance.PlayerModel.DailyChallenges) {

            // A challenge counts as started only when exactly 86400 seconds (24 hours) remain. One
            // event is sent per challenge in the list, each with the player's wealth index derived
            // from their score.
            if (PokerIQLogic.Instance.PlayerModel.DailyChallengesSecondsLeft.Equals(86400)) {
                SELRANEXAnalytics.SendEventAll("DailyChallengeStarted", new Dictionary<string, object> {
                    { "challenge", info.key },
                    { "wealthstatus", PokerIQLogic.Instance.FortuneModel.GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score).ToString() },
                    { "param", info.param }
                }); 
            }
        }
    }
}
