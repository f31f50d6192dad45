/*
 * Fills a vertical list with one group per fortune tier and shows how many of each fortune a
 * player holds. Init reads the player's amounts, derives tier names from the lobby levels,
 * rebuilds the group children when their number is off, and hands each group its fortunes with
 * matching counts. Sidebar changes nudge the list's layout, and updates to the own fortunes rerun
 * Init with a refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FortuneBrowserFortunesContent : MonoBehaviour
{
	[Header("References")]
	public RectTransform					FortuneList;
	public FortuneBrowserFortuneDetails		FortuneDetails;
	public GameObject						FortunesByTierPrefab;

	private VerticalLayoutGroup				_fortuneGroup;
	private RectOffset						_fortuneGroupDefaultPadding = new RectOffset();

	private IQ.Player						_player;
	
	private List<AServAnyUserStatsResponse.FortuneItem>	_playerFortunes			= new List<AServAnyUserStatsResponse.FortuneItem>();
	private List<FortuneBrowserFortuneGroup>			_fortunesInTiers		= new List<FortuneBrowserFortuneGroup>();
	private List<Fortune>								_fortunes 				= new List<Fortune>();
	private List<int>									_fortuneCounts 			= new List<int>();

	/// <summary>
	/// Guards the one-time layout group lookup and sidebar subscription, so repeated Init calls
	/// don't add the handler again.
	/// </summary>
	private bool											_initDone = false;
	
	
	public void FortuneClicked(int aFortuneCount, Fortune aFortune, FortuneBrowserFortuneSlot aFortuneSlot)
	{
		UIEventManager.Instance.FireFortuneBrowserFortuneSelectedEvent(aFortune.id);
		FortuneDetails.Init(aFortuneCount, aFortune, aFortuneSlot, _player);
	}
	
	
	public void DeselectFortune()
	{
		FortuneDetails.Init();
	}
	
	
	public void HandleBrowserClosed (  )
	{
		PokerIQLogic.Instance.PlayerModel.OwnFortunesUpdated -= HandleOwnFortunesUpdated;
	}


	private void HandleOnSidebarOpenStateChanged( SidebarUIController.SidebarOpenStates aSidebarOpenState )
	{
		if (!gameObject.activeInHierarchy ) return;

		// Cancels any running tween on this object, then starts a 0.5 s tween that calls
		// FixLayoutGroupWidth on each step; the tweened value is ignored and only drives repeated
		// layout updates while the sidebar moves.
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, FixLayoutGroupWidth, 0f, 1, 0.5f).setEase(LeanTweenType.easeOutQuint);
	}
	
	
	private void	FixLayoutGroupWidth (float aValue)
	{
		// Flips the right padding between the default and one more on each call, e.g. a default of
		// 8 gives 9, 8, 9, so each assignment changes the padding and the layout group recomputes
		// its children.
		int rightPadding	= _fortuneGroup.padding.right == _fortuneGroupDefaultPadding.right ? _fortuneGroupDefaultPadding.right + 1 : _fortuneGroupDefaultPadding.right;
		
		_fortuneGroup.padding = new RectOffset( _fortuneGroupDefaultPadding.left, rightPadding, _fortuneGroupDefaultPadding.top, _fortuneGroupDefaultPadding.bottom);
	}
	
	private void HandleOwnFortunesUpdated()
	{
		Init(_player,true);
	}
	
	
	private void OnDestroy ()
	{
		UIEventManager.Instance.OnSidebarOpenCloseChanging -= HandleOnSidebarOpenStateChanged;
	}




	public void Init( IQ.Player aPlayer, bool aRefreshUI = false )
	{
		if (!_initDone)
		{
			_fortuneGroup = FortuneList.GetComponent<VerticalLayoutGroup>();
			_fortuneGroupDefaultPadding = _fortuneGroup.padding;

			UIEventManager.Instance.OnSidebarOpenCloseChanging += HandleOnSidebarOpenStateChanged;
			_initDone = true;
		}

		this._player = aPlayer;

		// With aRefreshUI the amounts are copied from the own player model into new items;
		// otherwise the cached stats list for aPlayer is used as is, or an empty list when it has
		// none.
		if (aRefreshUI)
		{
			_playerFortunes.Clear();
			for (int i = 0; i < PokerIQLogic.Instance.PlayerModel.OwnFortuneCounts.Count; i++)
			{
				AServAnyUserStatsResponse.FortuneItem tempFortune = new AServAnyUserStatsResponse.FortuneItem();
				tempFortune.id = PokerIQLogic.Instance.PlayerModel.OwnFortuneCounts[i].id;
				tempFortune.amount = PokerIQLogic.Instance.PlayerModel.OwnFortuneCounts[i].amount;
				_playerFortunes.Add(tempFortune);
			}
		}
		else if ( PokerIQLogic.Instance.BuddyModel.GetAnyUserStats( aPlayer.id ).fortuneitems != null )
		{
			_playerFortunes = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats( aPlayer.id ).fortuneitems;
		}
		else if ( PokerIQLogic.Instance.BuddyModel.GetAnyUserStats( aPlayer.id ).fortuneitems == null )
		{
			_playerFortunes = new List<AServAnyUserStatsResponse.FortuneItem>();
		}

		// Only while the own user is shown does this listen for own fortune updates; removing
		// before adding keeps a single subscription across repeated Init calls.
		if ( this._player.id == PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
		{
			PokerIQLogic.Instance.PlayerModel.OwnFortunesUpdated -= HandleOwnFortunesUpdated;
			PokerIQLogic.Instance.PlayerModel.OwnFortunesUpdated += HandleOwnFortunesUpdated;
		}
		else
		{
			PokerIQLogic.Instance.PlayerModel.OwnFortunesUpdated -= HandleOwnFortunesUpdated;
		}

		// A new tier starts wherever a level's tierid differs from the level before, e.g. tierids
		// 1,1,2,2,3 give three names in that order.
		int tierCount				= 0;
		int lastTierID			= 0;
		List<string> fortuneTiers	= new List<string>();

		for ( int i = 0; i < PokerIQLogic.Instance.LobbyModel.Levels.Count; i++ )
		{
			if ( lastTierID != PokerIQLogic.Instance.LobbyModel.Levels[i].tierid )
			{
				fortuneTiers.Add( PokerIQLogic.Instance.LobbyModel.Levels[i].tiername );
				lastTierID	=	PokerIQLogic.Instance.LobbyModel.Levels[i].tierid;
				tierCount++;
			}
		}

		// Groups are destroyed and recreated only when the child count no longer matches the tier
		// count; otherwise the existing groups are reused.
		if ( FortuneList.childCount != tierCount )
		{
			_fortunesInTiers.Clear();

			for ( int i = FortuneList.childCount - 1; i >= 0; i-- )
			{
				Destroy(FortuneList.GetChild(i).gameObject);
			}

			lastTierID = 0;

			for ( int i = 0; i < PokerIQLogic.Instance.LobbyModel.Levels.Count; i++ )
			{
				if ( lastTierID != PokerIQLogic.Instance.LobbyModel.Levels[i].tierid )
				{
					lastTierID	= PokerIQLogic.Instance.LobbyModel.Levels[i].tierid;

					GameObject tempPrefab = GameObject.Instantiate(FortunesByTierPrefab);
					tempPrefab.transform.SetParent(FortuneList, false);
					_fortunesInTiers.Add(tempPrefab.GetComponent<FortuneBrowserFortuneGroup>());
				}
			}
		}
		
		// When the groups were kept but this list is still empty, it is filled from the existing
		// children that carry a group component.
		if ( _fortunesInTiers.Count == 0 )
		{
		     for ( int i = 0; i < FortuneList.childCount; i++ )
		     {
		         if ( FortuneList.GetChild(i).GetComponent<FortuneBrowserFortuneGroup>() != null )
		         {
		            _fortunesInTiers.Add(FortuneList.GetChild(i).GetComponent<FortuneBrowserFortuneGroup>());
		         }
		     }
		}

		// Tiers are numbered from 1, so group and name i-1 belong to tier i; each fortune's count
		// is the player's amount for that id, or 0 when the player has none, keeping
		// _fortuneCounts aligned with _fortunes.
		for ( int i = 1; i <= _fortunesInTiers.Count; i++ )
		{
			_fortunes.Clear();
			_fortunes = PokerIQLogic.Instance.FortuneModel.GetFortunesInTier( i );
			_fortuneCounts.Clear();

			for ( int j = 0; j < _fortunes.Count; j++ )
			{
				bool fortuneFound = false;

				for ( int k = 0; k < _playerFortunes.Count; k++ )
				{
					if ( _playerFortunes[k].id == _fortunes[j].id )
					{
						_fortuneCounts.Add(_playerFortunes[k].amount);
						fortuneFound = true;
					}
				}

				if (!fortuneFound)
				{
						_fortuneCounts.Add(0);
				}
			}

			_fortunesInTiers[( i - 1 )].Init(i, fortuneTiers[( i - 1 )], _fortunes, _fortuneCounts, this);
		}
	}
}
