/*
 * Decides once per poker round whether to open the game log or a leaderboard view on its own. Init
 * creates the tracking dictionaries and subscribes to log, score and UI events. A new log resets
 * the per-round state, score events record leaderboard refreshes and rank gains, and the finalized
 * log starts a coroutine. That coroutine waits until the winner is revealed and all four
 * leaderboards have refreshed. It then applies priority, cooldown and first-session rules and
 * fires either the improved-position event or, failing that, an optional log show followed by
 * permission to update scores.
 */
using UnityEngine;
using System.Collections;
using IQ;
using System.Collections.Generic;

public class AutoShowRules : MonoBehaviour
{
	private LogController _logController;
	private ScoreModel _scoreModel;
	/// <summary>
	/// True once that leaderboard has reported a change this round; the decision coroutine waits
	/// for all four.
	/// </summary>
	private Dictionary<ScoreModel.ScoreType, bool> _listsUpdated;
	/// <summary>
	/// Best newly reached rank per leaderboard this round, or null when the rank did not improve; a
	/// smaller number is a better rank.
	/// </summary>
	private Dictionary<ScoreModel.ScoreType, int?> _improvedPositions;
	/// <summary>
	/// Rank before the latest change per leaderboard, passed on so the UI can show the move.
	/// </summary>
	private Dictionary<ScoreModel.ScoreType, int?> _oldPositions;
	/// <summary>
	/// Set when the own player lost the round while holding two pair or better.
	/// </summary>
	private bool _lostWithGoodHand;
	private bool _winnerRevealed;
	private Coroutine _autoShowCoroutine;
	private bool _isFirstSession;
	/// <summary>
	/// Counts new logs since Init; the first-session script and the cooldown between automatic
	/// score shows both read it.
	/// </summary>
	private int _roundCount;
	/// <summary>
	/// Round of the last automatic score show. Starting at -1 means the cooldown check alone blocks
	/// only rounds up to 1, which are blocked anyway.
	/// </summary>
	private int _lastAutoShow = -1;


	private void HandleWinnerRevealed()
	{
		SELRANEX.Debug.Log("Winner revealed");

		_winnerRevealed = true;
	}


	/// <summary>
	/// Resets all per-round flags. Init must create the dictionaries first, because these indexer
	/// assignments add the four keys that the coroutine later reads.
	/// </summary>
	private void InitLists()
	{
		SELRANEX.Debug.Log("InitLists");

		_winnerRevealed = false;

		_listsUpdated[ScoreModel.ScoreType.FRIEND] = false;
		_listsUpdated[ScoreModel.ScoreType.CITY] = false;
		_listsUpdated[ScoreModel.ScoreType.COUNTRY] = false;
		_listsUpdated[ScoreModel.ScoreType.WORLD] = false;

		_improvedPositions[ScoreModel.ScoreType.FRIEND] = null;
		_improvedPositions[ScoreModel.ScoreType.CITY] = null;
		_improvedPositions[ScoreModel.ScoreType.COUNTRY] = null;
		_improvedPositions[ScoreModel.ScoreType.WORLD] = null;

		_oldPositions[ScoreModel.ScoreType.FRIEND] = null;
		_oldPositions[ScoreModel.ScoreType.CITY] = null;
		_oldPositions[ScoreModel.ScoreType.COUNTRY] = null;
		_oldPositions[ScoreModel.ScoreType.WORLD] = null;
	}


	/// <summary>
	/// Keeps a rank only if it is new (no old rank) or numerically smaller than the old one: 12 to
	/// 7 stores 7, while 7 to 12 leaves the earlier value. The old rank is stored whenever a new
	/// rank exists, even when it did not improve.
	/// </summary>
	private void HandleOwnPositionChangedEvent(ScoreModel.ScoreType aType, int? aOldPosition, int? aNewPosition)
	{
		if(aNewPosition != null)
		{
			if (aOldPosition == null || (aNewPosition != null && aOldPosition != null && aNewPosition < aOldPosition))
			{
				_improvedPositions[aType] = aNewPosition;
			}

			_oldPositions[aType] = aOldPosition;
		}
	}


	private void HandleListChangedEvent(ScoreModel.ScoreType aType, bool aRelatedToRank)
	{
		SELRANEX.Debug.Log("List updated: " + aType);
		_listsUpdated[aType] = true;
	}


	/// <summary>
	/// Stopping a coroutine that is still waiting keeps a decision from the previous round from
	/// running against this round's reset state.
	/// </summary>
	private void HandleNewLogCreatedEvent(RoundLogEntries aEntries)
	{
		if(_autoShowCoroutine != null)
		{
			StopCoroutine(_autoShowCoroutine);
		}

		_roundCount += 1;

		_lostWithGoodHand = false;
		InitLists();

		_isFirstSession = PokerIQLogic.Instance.IQFront.authenticationModel.Created;
	}


	/// <summary>
	/// Flags a loss with two pair or better, then starts the decision. The handle is kept so the
	/// next new log can stop it.
	/// </summary>
	private void HandleLogFinalizedEvent(RoundLogEntries aEntries)
	{
		PlayerEntry ownEntry = aEntries.EntryForOwnPlayer();
		if(ownEntry != null && !ownEntry.IsWinner && ownEntry.Score != null)
		{
			if(ownEntry.Score.getType() >= Score.TWO_PAIR)
			{
				_lostWithGoodHand = true;
			}
		}

		_autoShowCoroutine = StartCoroutine(DecideAboutSidebarShowing());
	}


	private IEnumerator DecideAboutSidebarShowing()
	{
		// Polls every half second. If a leaderboard never reports a change, this loop keeps
		// waiting until the next new log stops it.
		while(_winnerRevealed == false || _listsUpdated[ScoreModel.ScoreType.FRIEND] == false || _listsUpdated[ScoreModel.ScoreType.CITY] == false || _listsUpdated[ScoreModel.ScoreType.COUNTRY] == false || _listsUpdated[ScoreModel.ScoreType.WORLD] == false)
		{
			Debug.Log("-----still waiting---- winner:" + !_winnerRevealed + ", friends:" + !_listsUpdated[ScoreModel.ScoreType.FRIEND] + ", city:" + !_listsUpdated[ScoreModel.ScoreType.CITY] + ", country:" + !_listsUpdated[ScoreModel.ScoreType.COUNTRY] + ", world:" + !_listsUpdated[ScoreModel.ScoreType.WORLD]);
			yield return new WaitForSeconds(0.5f);
		}

		bool showLog = false;
		bool showScores = false;
		ScoreModel.ScoreType scoreType = ScoreModel.ScoreType.FRIEND;
		int? oldPosition = null;
		int? position = null;
		
		// Priority order: a loss with a good hand opens the log. Otherwise the first leaderboard
		// whose improved rank is inside its threshold wins, checked as world (top 50), country
		// (top 10), city (top 5), then friends (top 2).
		if(_lostWithGoodHand)
		{
			Debug.Log("Show because lost with good hand");
			showLog = true;
		}
		else if(_improvedPositions[ScoreModel.ScoreType.WORLD] != null && _improvedPositions[ScoreModel.ScoreType.WORLD] <= 50)
		{
			Debug.Log("Show because high in world");
			showScores = true;
			scoreType = ScoreModel.ScoreType.WORLD;
			position = _improvedPositions[ScoreModel.ScoreType.WORLD];
			oldPosition = _oldPositions[ScoreModel.ScoreType.WORLD];
		}
		else if(_improvedPositions[ScoreModel.ScoreType.COUNTRY] != null && _improvedPositions[ScoreModel.ScoreType.COUNTRY] <= 10)
		{
			Debug.Log("Show because high in country");
			showScores = true;
			scoreType = ScoreModel.ScoreType.COUNTRY;
			position = _improvedPositions[ScoreModel.ScoreType.COUNTRY];
			oldPosition = _oldPositions[ScoreModel.ScoreType.COUNTRY];
		}
		else if(_improvedPositions[ScoreModel.ScoreType.CITY] != null && _improvedPositions[ScoreModel.ScoreType.CITY] <= 5)
		{
			Debug.Log("Show because high in city");
			showScores = true;
			scoreType = ScoreModel.ScoreType.CITY;
			position = _improvedPositions[ScoreModel.ScoreType.CITY];
			oldPosition = _oldPositions[ScoreModel.ScoreType.CITY];
		}
		else if(_improvedPositions[ScoreModel.ScoreType.FRIEND] != null && _improvedPositions[ScoreModel.ScoreType.FRIEND] <= 2)
		{
			Debug.Log("Show because high in friends");
			showScores = true;
			scoreType = ScoreModel.ScoreType.FRIEND;
			position = _improvedPositions[ScoreModel.ScoreType.FRIEND];
			oldPosition = _oldPositions[ScoreModel.ScoreType.FRIEND];
		}

		// Cooldown: there is no automatic show in the first round or within two rounds after the
		// last score show. A show in round 5 blocks rounds 6 and 7 and allows round 8. Reaching
		// world rank 1 overrides this.
		if(_roundCount <= 1 || _lastAutoShow + 2 >= _roundCount)
		{
			//try wo omit reaching #1
			if(_improvedPositions[ScoreModel.ScoreType.WORLD] == 1 && _improvedPositions[ScoreModel.ScoreType.WORLD] != null)
			{
				//ok just reached #1
			}
			else
			{
				Debug.Log("don't show because round count " + _roundCount + " or last autoshow is " + (_lastAutoShow + 4));
				showLog = false;
				showScores = false;
			}
		}

		// First-session script: if nothing else is being shown, round 2 opens the log and round 3
		// opens the city leaderboard with no rank data.
		if(_isFirstSession)
		{
			if(_roundCount == 2 &&  showLog == false && showScores == false)
			{
				showLog = true;
			}
			else if(_roundCount == 3 && showLog == false && showScores == false)
			{
				showScores = true;
				scoreType = ScoreModel.ScoreType.CITY;
				position = null;
				oldPosition = null;
			}
		}

		// Only a score show starts the cooldown; a log show leaves the last-show round unchanged.
		if(showScores)
		{
			Debug.Log("Show scores");
			_lastAutoShow = _roundCount;

			UIEventManager.Instance.FireShowImprovedPosition(scoreType, oldPosition, position);

			SELRANEXAnalytics.SendEventAll(
				"Autoshow Scores", new Dictionary<string, object> (){
					{"type", scoreType},
					{"first session", _isFirstSession},
					{"round", _roundCount}
				});
		}
		else
		{
			// A log-only show opens the round log; score updating is allowed either way.
			if(showLog)
			{
				Debug.Log("Show log");
				UIEventManager.Instance.FireShowGameLog();
			}

			Debug.Log("ALLOW SCORE UPDATING");
			UIEventManager.Instance.FireScoreShowingAllowed();
		}
	}


	/// <summary>
	/// Must run once before any round; it wires this component to the log controller, the score
	/// model and the winner event.
	/// </summary>
	public void Init()
	{
		SELRANEX.Debug.Log("AutoShowRules::Init");

		_listsUpdated = new Dictionary<ScoreModel.ScoreType, bool>();
		_improvedPositions = new Dictionary<ScoreModel.ScoreType, int?>();
		_oldPositions = new Dictionary<ScoreModel.ScoreType, int?>();

		InitLists();

		_logController = PokerIQLogic.Instance.LogController;
		_scoreModel = PokerIQLogic.Instance.IQFront.scoreModel;

		_logController.NewLogCreatedEvent += HandleNewLogCreatedEvent;
		_logController.LogFinalizedEvent += HandleLogFinalizedEvent;
		_scoreModel.ChangedEvent += HandleListChangedEvent;
		_scoreModel.OwnPositionChangedEvent += HandleOwnPositionChangedEvent;
		UIEventManager.Instance.WinnerRevealed += HandleWinnerRevealed;
	}
}
