/*
 * Listens to game and round events and posts Facebook OpenGraph actions for the local player. It
 * posts an enter-location action when sitting down succeeds, and a win-fortune action for each
 * extra item in a hand the player wins. Start pulls the round and game models and the Facebook
 * manager from PokerIQLogic, so that logic layer must exist by then. The object persists across
 * scene loads, and each action's callback only logs success or failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IQ;
using UnityEngine;

/// <summary>
/// Object used for sending OpenGraph actions.
/// </summary>

public class OpenGraphListener : MonoBehaviour {
	IGameModel _gameModel;
	IRoundModel _roundModel;

    IQ.IFacebookManager _facebookManager;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		DontDestroyOnLoad(this);

		// register for game events
		_roundModel = PokerIQLogic.Instance.RoundModel;
		_gameModel = PokerIQLogic.Instance.GameModel;

        _facebookManager = PokerIQLogic.Instance.IQFront.facebookManager;

		_roundModel.WinnerEvent += this.HandleWinnerEvent;
		_gameModel.SitDownSuccessEvent += HandleSitDownSuccessEvent;
	}

	void HandleSitDownSuccessEvent (int aValue, long aChips)
	{
		// Maps the player's current location id to the lower-case name of the matching Location
		// enum member, which becomes the location parameter of the enter action.
		var _locationType = System.Enum.GetName (typeof(Location), PokerIQLogic.Instance.LobbyModel.GetPlayerLocation (PokerIQLogic.Instance.GameModel.PlayerLocation).id).ToLower();
		OpenGraphManager.OpenGraphActionEnterLocation openGraphActionEnterLocation = new OpenGraphManager.OpenGraphActionEnterLocation (new OpenGraphManager.OpenGraphObjectParametersEnter (_locationType));
		PokerIQLogic.Instance.IQFront.openGraphManager.Action (openGraphActionEnterLocation, (obj) => 
			{
			// An action counts as sent only when it was not cancelled and carries no error text.
			if (!obj.Cancelled && String.IsNullOrEmpty (obj.Error)) {
				Debug.Log ("Sent OpenGraph Action on SitDownSuccessEvent (entered location)!");
			} else {
				Debug.LogWarning ("Failed to send OpenGraph Action on SitDownSuccessEvent (entered location)");
			}
		});
	}

	/// <summary>
	/// Handles the winner event.
	/// </summary>
	/// <param name="aWinningHand">A winning hand.</param>
	/// <param name="aWinnerCards">A winner cards.</param>
	/// <param name="aWinAmount">A win amount.</param>
	/// <param name="aExtraGold">A extra gold.</param>
	/// <param name="aExtraItems">A extra items.</param>
	/// <param name="aTotalPotSize">A total pot size.</param>
	void HandleWinnerEvent (IList<int> aWinnerIndexes, int aWinningHand, WinnerCards aWinnerCards, int aWinAmount, int aExtraGold, List<FortuneItemsCount> aExtraItems, int aTotalPotSize, float aRakeAmount, int? aSidepot)
	{
		// Returns early when the winners do not include the local player's seat, so actions are
		// posted only for the player's own wins.
		if (aWinnerIndexes.Contains(_gameModel.OwnSlot) == false)
		{
			return;
		}

		if (aExtraItems != null) 
		{
			foreach (FortuneItemsCount fortune in aExtraItems) 
			{
				// Each won item is resolved to its fortune definition. The lower-cased asset name
				// becomes the first parameter, the fortune name the second, and the asset name
				// with .png appended the third.
				Fortune fortuneReference = PokerIQLogic.Instance.FortuneModel.GetFortune(fortune.id);

				OpenGraphManager.OpenGraphActionWinFortune openGraphActionMakeAction = new OpenGraphManager.OpenGraphActionWinFortune (
					new OpenGraphManager.OpenGraphObjectParametersFortune (fortuneReference.assetname.ToLower(), fortuneReference.name, String.Format ("{0}.png", fortuneReference.assetname.ToLower())));
				PokerIQLogic.Instance.IQFront.openGraphManager.Action (openGraphActionMakeAction, (obj) => 
					{
						if (!obj.Cancelled && String.IsNullOrEmpty (obj.Error)) {
							Debug.Log ("Sent OpenGraph Action on WinFortuneAction!");
						} else {
							Debug.LogWarning ("Failed to send OpenGraph Action on WinFortuneAction");
						}
					});
			}
		}
	}
}
