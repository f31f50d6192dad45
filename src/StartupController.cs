/*
 * Loads the reference data that the server pushes at startup: player locations, levels, fortune,
 * gold and vanity item lists, fortune sets and wealth statuses. Each of the seven commands is
 * registered in the constructor, and HandleCommand casts the payload and hands its list to either
 * the lobby model or the fortune model. The controller sends no requests of its own. An unmatched
 * command throws UnhandledCommandException, not the UnityException the other controllers throw.
 */
using System.Collections.Generic;
using IQ;
using SELRANEX;

public class StartupController: AbstractPokerController
{
	private const string PLAYER_LOCATIONS = "playerlocations";

	private const string LEVELS = "levels";

	private const string FORTUNE_ITEMS = "fortuneitems";
	private const string GOLD_ITEMS = "golditems";
	private const string VANITY_ITEMS = "vanityitems";
	private const string FORTUNE_SETS = "fortunesets";
	private const string WEALTH_STATUSES = "wealthstatuses";

    /// <summary>
    /// Receives the locations and levels lists.
    /// </summary>
    private ILobbyModel _lobbyModel;
	/// <summary>
	/// Receives the item catalogs, the fortune sets and the wealth statuses.
	/// </summary>
	private FortuneModel _fortuneModel;

	public StartupController(IQFront aIQ, IPlayerModel aPlayerModel, ILobbyModel aLobbyModel, FortuneModel aFortuneModel) 
		: base(aIQ, aPlayerModel)
	{
		this._lobbyModel = aLobbyModel;
		this._fortuneModel = aFortuneModel;

		RegisterCommands(new List<string> { PLAYER_LOCATIONS, LEVELS, FORTUNE_ITEMS, GOLD_ITEMS, VANITY_ITEMS, FORTUNE_SETS, WEALTH_STATUSES });
	}

	public override void HandleCommand(AServData aData)
	{
		switch (aData.cmd)
		{
			//Lobby: listing available player locations
			case PLAYER_LOCATIONS:
				AServPlayerLocationsResponse locations = aData as AServPlayerLocationsResponse;
				// Each list replaces the model's previous one rather than merging into it.
				_lobbyModel.PlayerLocations = locations.list;
				break;

			case LEVELS:
				AServLevelsResponse levels = aData as AServLevelsResponse;
				_lobbyModel.Levels = levels.list;
				break;

			case FORTUNE_ITEMS:
				AServFortuneItemsResponse fortuneItems = aData as AServFortuneItemsResponse;
				_fortuneModel.SetFortunes(fortuneItems.list);
				break;

			case GOLD_ITEMS:
				AServGoldItemsResponse goldItems = aData as AServGoldItemsResponse;
				_fortuneModel.SetGoldItems(goldItems.list);
				break;

			case VANITY_ITEMS:
				AServVanityItemsResponse vanityItems = aData as AServVanityItemsResponse;
				_fortuneModel.SetVanityItems(vanityItems.list);
				break;

			case FORTUNE_SETS:
				AServFortuneSetsResponse fortuneSets = aData as  AServFortuneSetsResponse;
				_fortuneModel.SetFortuneSets(fortuneSets.list);
				break;

			case WEALTH_STATUSES:
				AServWealthStatusesResponse statuses = aData as AServWealthStatusesResponse;
				_fortuneModel.SetWealthStatuses(statuses.list);
				break;

			default:
				throw new UnhandledCommandException(aData.cmd);
		}
	}
}
