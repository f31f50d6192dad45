/*
 * Sends social, shop, message and reward requests to the server and turns the matching server
 * replies into model updates and C# events. Each public request method fills a request object with
 * its command string and passes it to MakeRequest. The friend and game invite methods also update
 * the shared players model straight away, before any reply arrives. The constructor registers nine
 * reply command names, HandleCommand has a case for each, and any other name throws.
 */
using System.Collections.Generic;
using UnityEngine;
using IQ;

public class CommonController : AbstractPokerController
{

    /// <summary>
    /// Outgoing command names, written into the cmd field of each request.
    /// </summary>
    private const string REQUEST_USER_STATS = "requestuserstats";
    private const string DO_BUDDY_REQUEST = "dobuddyrequest";
    private const string CANCEL_BUDDY_REQUEST = "cancelbuddyrequest";
    private const string REMOVE_BUDDY = "removebuddy";
    private const string BUDDY_REQUEST_ACCEPT = "buddyrequestaccept";
    private const string BUDDY_REQUEST_REJECT = "buddyrequestreject";
    private const string BUY_FREE_PRODUCT = "buyfreeproduct";
    private const string REQUEST_ON_AIR_MESSAGES = "requestonairmessages";
    private const string ON_AIR_MESSAGE_READ = "onairmessageread";
    private const string ON_AIR_MESSAGE_DELETE = "onairmessagedelete";
    private const string BUY_FORTUNE_ITEM = "buyfortuneitem";
    private const string SELL_FORTUNE_ITEM = "sellfortuneitem";
    private const string INVITE_USER_TO_PLAY = "inviteusertoplay";
    private const string TOPLIST_REQUEST = "toplistrequest";
    private const string CLAIM_WEALTH_STATUS_REWARD = "claimwealthstatusreward";

    /// <summary>
    /// Incoming command names. All nine are registered in the constructor, and each has a case in
    /// HandleCommand.
    /// </summary>
    private const string ANY_USER_STATS = "anyuserstats";
    private const string BUY_FORTUNE_ITEM_FAILED = "buyfortuneitemfailed";
    private const string SELL_FORTUNE_ITEM_FAILED = "sellfortuneitemfailed";
    private const string BUY_FREE_PRODUCT_FAILED = "buyfreeproductfailed";
    private const string BUY_FREE_PRODUCT_SUCCESS = "buyfreeproductsuccess";
    private const string ON_AIR_MESSAGE_READ_REWARD = "onairmessagereadreward";
    private const string FRIEND_STATES = "friendstates";
    private const string WEALTH_STATUS_UPDATE = "wealthstatusupdate";
    private const string WEALTH_STATUS_REWARD_CLAIMED = "wealthstatusrewardclaimed";

    /// <summary>
    /// Receives user stats from ANY_USER_STATS replies. Friend states are stored elsewhere, in the
    /// FRIEND_STATES case.
    /// </summary>
    private BuddyModel _buddyModel;


    /// <summary>
    /// Events that pass server replies on to subscribers. Each is raised only after a null check,
    /// so with no subscribers the reply goes nowhere apart from any log line.
    /// </summary>
    public event System.Action<string> BuyFortuneItemFailedEvent;
    public event System.Action<string> SellFortuneItemFailedEvent;
    public event System.Action<int, string, int> BuyFreeProductFailedEvent;
    public event System.Action<int, long, int, int> BuyFreeProductSuccessEvent;
    public event System.Action<int, long> OnAirMessageReadRewardEvent;
    /// <summary>
    /// Raised locally by BuddyRequestAccept (true) and BuddyRequestReject (false) as soon as the
    /// request is sent, not in response to a server reply.
    /// </summary>
    public event System.Action<int, bool> BuddyRequestReactedToEvent;
    public event System.Action<int, int, long, bool> WealthStatusUpdatedEvent;
    public event System.Action<bool, long> WealthStatusRewardClaimedEvent;
    

    /// <summary>
    /// Uses the one-argument base constructor, so the inherited PlayerModel is null in this
    /// controller. Code here reaches the players model through PokerIQLogic.Instance instead.
    /// </summary>
    public CommonController(IQFront aIQ, BuddyModel aBuddyModel) : base(aIQ) {
        _buddyModel = aBuddyModel;

        
        RegisterCommands (new List<string> () { 
            ANY_USER_STATS, 
            BUY_FORTUNE_ITEM_FAILED, 
            SELL_FORTUNE_ITEM_FAILED,
            BUY_FREE_PRODUCT_FAILED,
            BUY_FREE_PRODUCT_SUCCESS,
            ON_AIR_MESSAGE_READ_REWARD,
            FRIEND_STATES,
            WEALTH_STATUS_UPDATE,
            WEALTH_STATUS_REWARD_CLAIMED
        });
    }

    public void RequestUserStats(int aUserID) {
        AServRequestUserStatsRequest request = new AServRequestUserStatsRequest ();
        request.cmd = REQUEST_USER_STATS;
        request.userid = aUserID;
        MakeRequest(request);
    }

    public void DoBuddyRequest(int aUserID) {
        AServDoBuddyRequest request = new AServDoBuddyRequest ();
        request.cmd = DO_BUDDY_REQUEST;
        request.userid = aUserID;
        MakeRequest(request);
        // The sent invite is recorded locally straight after the request goes out, without waiting
        // for any reply. CancelBuddyRequest removes the same entry.
        PokerIQLogic.Instance.IQFront.playersModel.AddSentFriendInvite(aUserID);
    }

    public void CancelBuddyRequest(int aUserID) {
        AServCancelBuddyRequest request = new AServCancelBuddyRequest ();
        request.cmd = CANCEL_BUDDY_REQUEST;
        request.userid = aUserID;
        MakeRequest(request);
        PokerIQLogic.Instance.IQFront.playersModel.RemoveSentFriendInvite(aUserID);
    }

    public void RemoveBuddy(int aUserID) {
        AServRemoveBuddyRequest request = new AServRemoveBuddyRequest ();
        request.cmd = REMOVE_BUDDY;
        request.userid = aUserID;
        // Unlike the invite methods, removing a buddy changes no local model here.
        MakeRequest(request);
    }

    public void BuddyRequestAccept(int aUserID) {
        AServBuddyRequestAcceptRequest request = new AServBuddyRequestAcceptRequest ();
        request.cmd = BUDDY_REQUEST_ACCEPT;
        request.userid = aUserID;
        MakeRequest(request);
        // Accepting also clears any sent-invite entry for this user before listeners are told.
        // BuddyRequestReject follows the same order.
        PokerIQLogic.Instance.IQFront.playersModel.RemoveSentFriendInvite(aUserID);

        if (BuddyRequestReactedToEvent != null)
        {
            BuddyRequestReactedToEvent(aUserID, true);
        }
    }

    public void BuddyRequestReject(int aUserID)
    {
        AServBuddyRequestRejectRequest request = new AServBuddyRequestRejectRequest();
        request.cmd = BUDDY_REQUEST_REJECT;
        request.userid = aUserID;
        MakeRequest(request);
        PokerIQLogic.Instance.IQFront.playersModel.RemoveSentFriendInvite(aUserID);

        if (BuddyRequestReactedToEvent != null)
        {
            BuddyRequestReactedToEvent(aUserID, false);
        }
    }

    public void BuyFreeProduct(FreeProduct.FreeProductTypes aFreeProduct) {
        AServBuyFreeProductRequest request = new AServBuyFreeProductRequest ();
        request.cmd = BUY_FREE_PRODUCT;
        // The enum is cast to its underlying int, so renumbering FreeProductTypes changes the id
        // the server receives.
        request.productid = (int)aFreeProduct;
        MakeRequest (request);
    }

    public void RequestOnAirMessages() {
        AServRequestOnAirMessagesRequest request = new AServRequestOnAirMessagesRequest ();
        request.cmd = REQUEST_ON_AIR_MESSAGES;
        MakeRequest (request);
    }

    public void OnAirMessageRead(int aMessageID) {
        AServOnAirMessageReadRequest request = new AServOnAirMessageReadRequest ();
        request.cmd = ON_AIR_MESSAGE_READ;
        request.messageid = aMessageID;
        MakeRequest (request);
    }

    public void OnAirMessageDelete(int aMessageID) {
        AServOnAirMessageDeleteRequest request = new AServOnAirMessageDeleteRequest ();
        request.cmd = ON_AIR_MESSAGE_DELETE;
        request.messageid = aMessageID;
        MakeRequest (request);
    }

    /// <summary>
    /// Item id and count are sent unchecked. Of the replies, only BUY_FORTUNE_ITEM_FAILED is
    /// registered here; there is no success reply.
    /// </summary>
    public void BuyFortuneItem(int aItemID, int aCount) {
        AServBuyFortuneItemRequest request = new AServBuyFortuneItemRequest ();
        request.cmd = BUY_FORTUNE_ITEM;
        request.itemid = aItemID;
        request.count = aCount;
        MakeRequest (request);
    }

    public void SellFortuneItem(int aItemID, int aCount) {
        AServSellFortuneItemRequest request = new AServSellFortuneItemRequest ();
        request.cmd = SELL_FORTUNE_ITEM;
        request.itemid = aItemID;
        request.count = aCount;
        MakeRequest (request);
    }

    public void InviteUserToPlay(int aUserID) {
        AServInviteUserToPlayRequest request = new AServInviteUserToPlayRequest ();
        request.cmd = INVITE_USER_TO_PLAY;
        request.userid = aUserID;
        MakeRequest (request);
        // Records the game invite in the shared players model straight after sending, as
        // DoBuddyRequest does for friend invites.
        PokerIQLogic.Instance.IQFront.playersModel.AddSentGameInvite(aUserID);
    }

    /// <summary>
    /// No toplist reply command is registered in this controller.
    /// </summary>
    public void TopListRequest() {
        TopListRequestRequest request = new TopListRequestRequest ();
        request.cmd = TOPLIST_REQUEST;
        MakeRequest (request);
    }

    public void ClaimWealthStatusReward() {
        ClaimWealthStatusRewardRequest request = new ClaimWealthStatusRewardRequest ();
        request.cmd = CLAIM_WEALTH_STATUS_REWARD;
        MakeRequest (request);
    }

    /// <summary>
    /// Dispatches one incoming message by its cmd string. Each case casts aData with as to the
    /// response type for that command. A message of any other type gives null, and the field access
    /// after the cast then throws.
    /// </summary>
    override public void HandleCommand(AServData aData) {
        switch (aData.cmd) {
        case ANY_USER_STATS:
            var anyUserStats = aData as AServAnyUserStatsResponse;
            // On failure the stats entry is still set, to null, so the model is told that the
            // request for this user ended without data. A warning is also logged.
            if (anyUserStats.success) {
                _buddyModel.SetAnyUserStats(anyUserStats.userid, anyUserStats.stats);
            } else {
                _buddyModel.SetAnyUserStats(anyUserStats.userid, null);
                Debug.LogWarningFormat("Requested user stats for {0} but didn't get results.", anyUserStats.userid);
            }
            break;
        case BUY_FORTUNE_ITEM_FAILED:
                var buyFortuneItemFailed = aData as AServBuyFortuneItemFailedResponse;
                // Fortune buy and sell failures are logged as errors before their event fires.
                // Free-product failures below are not logged.
                Debug.LogErrorFormat("Failed to buy fortune item (reason: {0})", buyFortuneItemFailed.reason);
                if (BuyFortuneItemFailedEvent != null) {
                    BuyFortuneItemFailedEvent(buyFortuneItemFailed.reason);
                }
            break;
        case SELL_FORTUNE_ITEM_FAILED:
                var sellFortuneItemFailed = aData as AServSellFortuneItemFailedResponse;
                Debug.LogErrorFormat("Failed to sell fortune item (reason: {0})", sellFortuneItemFailed.reason);
                if (SellFortuneItemFailedEvent != null) {
                    SellFortuneItemFailedEvent(sellFortuneItemFailed.reason);
                }
            break;
        case BUY_FREE_PRODUCT_FAILED:
                var buyFreeProductFailed = aData as AServBuyFreeProductFailedResponse;
                if (BuyFreeProductFailedEvent != null) {
                    // Passes product id, reason and waitsecondsleft in the order of the
                    // Action<int, string, int> signature.
                    BuyFreeProductFailedEvent(buyFreeProductFailed.productid, buyFreeProductFailed.reason, buyFreeProductFailed.waitsecondsleft);
                }
            break;
        case BUY_FREE_PRODUCT_SUCCESS:
                var buyFreeProductSuccess = aData as AServBuyFreeProductSuccessResponse;
                if (BuyFreeProductSuccessEvent != null) {
                    // chipsadded is a long and goldadded an int, matching
                    // BuyFreeProductSuccessEvent's parameter types in that order.
                    BuyFreeProductSuccessEvent(buyFreeProductSuccess.productid, buyFreeProductSuccess.chipsadded, buyFreeProductSuccess.goldadded, buyFreeProductSuccess.waitsecondsleft);
                }
            break;
        case ON_AIR_MESSAGE_READ_REWARD:
                var onAirMessageReadReward = aData as AServOnAirMessageReadRewardResponse;
                if (OnAirMessageReadRewardEvent != null) {
                    OnAirMessageReadRewardEvent(onAirMessageReadReward.messageid, onAirMessageReadReward.chipreward);
                }
            break;
        case FRIEND_STATES:
            var friendStates = aData as AServFriendStatesResponse;
            // Friend states go to the player model held by PokerIQLogic.Instance, not to
            // _buddyModel. The list is passed as received.
            PokerIQLogic.Instance.PlayerModel.SetFriendStates(friendStates.list);
            break;
        case WEALTH_STATUS_UPDATE:
            var wealthStatusUpdate = aData as AServWealthStatusUpdateResponse;
            if (WealthStatusUpdatedEvent != null) {
                // Argument order matches WealthStatusUpdatedEvent: wealth status, stars, chip
                // reward, then whether the status changed.
                WealthStatusUpdatedEvent(wealthStatusUpdate.wealthstatus, wealthStatusUpdate.stars, wealthStatusUpdate.chipreward, wealthStatusUpdate.wealthstatuschanged);
            }
            break;
        case WEALTH_STATUS_REWARD_CLAIMED:
            var wealthStatusRewardClaimed = aData as AServWealthStatusRewardClaimedResponse;
            if (WealthStatusRewardClaimedEvent != null) {
                WealthStatusRewardClaimedEvent(wealthStatusRewardClaimed.claimsuccess, wealthStatusRewardClaimed.chipreward);
            }
            break;
        default:
                // Any command without a case throws here, so a name added to RegisterCommands
                // needs a matching case.
                throw new UnhandledCommandException(aData.cmd);
        }
    }
}
