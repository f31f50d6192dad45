/*
 * Keeps the player's own holdings and daily challenges in sync with the server. The two request
 * methods send a command and return; their results arrive later as separate incoming commands.
 * HandleCommand writes chips, gold, fortunes and vanity items into the player model and passes
 * free products and fortune set rewards to the shared fortune model. Daily challenge claim results
 * are raised through two events.
 */
using System.Collections.Generic;
using IQ;
using SELRANEX;
using UnityEngine;

public class UserInfoController : AbstractPokerController
{
	/// <summary>
	/// These two are sent only, so they are not registered; the claim result comes back under the
	/// success and failed commands.
	/// </summary>
	private const string CLAIM_DAILY_CHALLENGE_REWARD = "claimdailychallengereward";
	private const string REQUEST_DAILY_CHALLENGES = "requestdailychallenges";

	/// <summary>
	/// OWN_CHIPS and OWN_GOLD are also registered by LobbyController, and only the controller that
	/// comes first in the dispatcher's list receives them.
	/// </summary>
	private const string OWN_CHIPS = "ownchips";
	private const string OWN_GOLD = "owngold";
	private const string OWN_FORTUNE_ITEMS = "ownfortuneitems";
	private const string FORTUNE_SET_REWARD_RECEIVED = "fortunesetrewardreceived";
	private const string OWN_VANITY_ITEMS = "ownvanityitems";
	private const string NEW_VANITY_ITEMS_RECEIVED = "newvanityitemsreceived";
	private const string OLD_VANITY_ITEMS_LOST = "oldvanityitemslost";

	private const string FREE_PRODUCTS = "freeproducts";
	private const string DAILY_CHALLENGES = "dailychallenges";
	private const string CLAIM_DAILY_CHALLENGE_REWARD_SUCCESS = "claimdailychallengerewardsuccess";
	private const string CLAIM_DAILY_CHALLENGE_REWARD_FAILED = "claimdailychallengerewardfailed";


	/// <summary>
	/// Raised with the claimed key on success, or with the server's reason string on failure.
	/// </summary>
	public event PokerDelegates.StringHandler ClaimDailyChallengeSuccessEvent;
	public event PokerDelegates.StringHandler ClaimDailyChallengeFailedEvent;

	public UserInfoController(IQFront aIQ, IPlayerModel aPlayerModel) : base(aIQ, aPlayerModel)
	{
		RegisterCommands(new List<string> {
			OWN_CHIPS, OWN_GOLD, OWN_FORTUNE_ITEMS, FORTUNE_SET_REWARD_RECEIVED, OWN_VANITY_ITEMS, NEW_VANITY_ITEMS_RECEIVED, OLD_VANITY_ITEMS_LOST,
			FREE_PRODUCTS, DAILY_CHALLENGES, CLAIM_DAILY_CHALLENGE_REWARD_SUCCESS, CLAIM_DAILY_CHALLENGE_REWARD_FAILED
		});
	}


	public void ClaimDailyChallengeReward(string aKey)
	{
		AServClaimDailyChallengeRewardRequest data = new AServClaimDailyChallengeRewardRequest();
		data.cmd = CLAIM_DAILY_CHALLENGE_REWARD;
		data.key = aKey;

		MakeRequest(data);
	}

	public void RequestDailyChallenges()
	{
		AServDailyChallengesRequest data = new AServDailyChallengesRequest();
		data.cmd = REQUEST_DAILY_CHALLENGES;

		MakeRequest(data);
	}

	public override void HandleCommand(AServData aData)
	{
		switch (aData.cmd)
		{
			case OWN_CHIPS:
				AServOwnChipsResponse chips = aData as AServOwnChipsResponse;
				// Unlike the lobby version of this case, the chips held in storage are not
				// updated.
				PlayerModel.OwnChipsTotal = chips.total;
				PlayerModel.OwnChipsInGame = chips.ingame;
				break;

			case OWN_GOLD:
				AServOwnGoldResponse gold = aData as AServOwnGoldResponse;
				PlayerModel.OwnGold = gold.current;
				break;

			case OWN_FORTUNE_ITEMS:
				AServOwnFortuneItemsResponse fortunes = aData as AServOwnFortuneItemsResponse;
				PlayerModel.SetOwnFortunes(fortunes.list);
				break;

			case FORTUNE_SET_REWARD_RECEIVED:
				AServFortuneSetRewardReceivedResponse setReward = aData as AServFortuneSetRewardReceivedResponse;
				// Goes through the PokerIQLogic singleton rather than an injected model, and
				// passes the whole response object.
				PokerIQLogic.Instance.FortuneModel.FortuneSetRewardReceived(setReward);
				break;

			case OWN_VANITY_ITEMS:
				AServOwnVanityItemsResponse vanity = aData as AServOwnVanityItemsResponse;
				PlayerModel.SetOwnVanities(vanity.list);
				break;

			case NEW_VANITY_ITEMS_RECEIVED:
				AServNewVanityItemsReceivedResponse newVanity = aData as AServNewVanityItemsReceivedResponse;
				PlayerModel.NewVanityItemsReceived(newVanity.list);
				break;

			case OLD_VANITY_ITEMS_LOST:
				// A direct cast, so a payload of the wrong type throws InvalidCastException here
				// instead of yielding null as the other cases do.
				AServOldVanityItemsLostResponse oldVanity = (AServOldVanityItemsLostResponse)aData;
				PlayerModel.OldVanityItemsLost(oldVanity.list);
				break;

			case FREE_PRODUCTS:
				AServFreeProductsResponse freeProducts = aData as AServFreeProductsResponse;
				PokerIQLogic.Instance.FortuneModel.SetFreeProducts(freeProducts.list);
				break;
			case DAILY_CHALLENGES:
				AServDailyChallengesResponse challenges = aData as AServDailyChallengesResponse;
				// Reads the player model through the singleton, even though the injected
				// PlayerModel is used above.
				PokerIQLogic.Instance.PlayerModel.SetDailyChallenges(challenges.list, challenges.major, challenges.secondsleft);
				break;

			case CLAIM_DAILY_CHALLENGE_REWARD_SUCCESS:
				AServClaimDailyChallengeRewardSuccessResponse success = aData as AServClaimDailyChallengeRewardSuccessResponse;
				// With no subscribers, the result is dropped without any other effect.
				if (ClaimDailyChallengeSuccessEvent != null)
					ClaimDailyChallengeSuccessEvent(success.key);
				break;

			case CLAIM_DAILY_CHALLENGE_REWARD_FAILED:
				AServClaimDailyChallengeRewardFailedResponse failed = aData as AServClaimDailyChallengeRewardFailedResponse;
				if (ClaimDailyChallengeFailedEvent != null)
					ClaimDailyChallengeFailedEvent(failed.reason);
				break;
			default:
				// Reached only for a registered command that has no case here.
				throw new UnityException("Unknown command: " + aData.cmd);
		}
	}
}
