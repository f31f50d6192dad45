/*
 * Shows header popups for completed and progressing daily challenges, and keeps the player's open
 * challenges wrapped for progress tracking. Awake registers the single instance and subscribes to
 * challenge updates from the player model. Each Show call builds a popup under HeaderCanvas with
 * text from ConstructMessage and adds it to one of two queues. A popup starts only when both
 * queues are empty; otherwise the Remove methods hand playback to the next head, completed popups
 * before progress popups. Starting a completed popup also points an arrow at the daily challenge
 * button unless that dialog is already open.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DailyChallengeNotification : MonoBehaviour {

	/// <summary>
	/// The name of AnalyticsLocation becomes the event key when the challenges dialog is opened.
	/// </summary>
	[Header("UI Analytics Settings")]
	public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;
	
	/// <summary>
	/// Set in Awake; the last instance to wake replaces any earlier one.
	/// </summary>
	private static DailyChallengeNotification _instance;

	public Transform HeaderCanvas;
	public GameObject DailyChallengeCompletedPrefab;
	public GameObject DailyChallengeProgressPrefab;

	List<DailyChallenge> _dailyChallenges;

	/// <summary>
	/// Each popup is queued when it is created. It waits until a Remove method starts it as the
	/// head of its queue, unless both queues were empty when it was created.
	/// </summary>
	List<GameObject> _completeAnimationQueue;
	List<GameObject> _progressAnimationQueue;

	public static DailyChallengeNotification Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// The numeric values match the tier number in a challenge's param, which ConstructMessage
	/// turns into the upper-case name; 2 gives DELUXE.
	/// </summary>
	public enum TIERNAMES
    {
        Classic = 1,
        Deluxe = 2,
        Elite = 3
    }

	/// <summary>
	/// Templates keyed by challenge key, with {0} filled in by ConstructMessage. A key missing here
	/// makes the dictionary lookup throw KeyNotFoundException.
	/// </summary>
	public Dictionary<string, string> DailyChallengeDescriptions = new Dictionary<string, string> { 
		{"win_round", "Win a round of poker"},
		{"win_round_in_location", "Win a round of poker in {0}"},
		{"win_round_in_tier", "Win a round of poker at a {0} table"},
		{"win_with_hand", "Win a round of poker with a {0}"},
		{"win_with_hand_or_better", "Win a round of poker with {0} or better"},
		{"get_hand_or_better", "Get {0} or better"},
		{"win_any_fortuneitem", "Win a FORTUNE"},
		{"win_valuable_fortuneitem", "Win a FORTUNE worth {0} or more"},
		{"win_specific_fortuneitem", "Win {0} fortune"},
		{"win_pot", "Win a pot worth of {0} or more"},
		{"win_after_allin", "Go ALL-IN and win"},
		{"play_round", "Finish a round of poker"},
		{"play_round_in_location", "Finish a round of poker in {0}"},
		{"play_round_in_tier", "Finish a round of poker at a {0} table"},
		{"play_round_in_env", "Finish a round of poker on {0}"},
		{"earn_wealth", "Gain {0} more WEALTH"},
		{"use_any_emoticon", "Use an EMOTICON"},
		{"use_specific_emoticon", "Use {0} emoticon"},
		{"claim_freechips", "Claim free CASH from the STORE"},
		{"claim_gift", "Claim a GIFT from a poker BUDDY "}
	};
	
	void Awake () 
	{
		_instance = this;

		_completeAnimationQueue = new List<GameObject>();
		_progressAnimationQueue = new List<GameObject>();

		PokerIQLogic.Instance.PlayerModel.DailyChallengesUpdated += HandleDailyChallengesUpdated;
	}
	
	void Start () 
	{
	}


	public void OpenDailyChallenges ()
	{
		SELRANEXAnalytics.SendEventAll("UIEvent", new Dictionary<string, object> { { AnalyticsLocation.ToString(), 
																			UIAnalyticsConfig.UIActionIDs.OpenDailyChallengesClicked.ToString() } });
		DialogManager.ShowDialog (DialogUIControllerActual.DialogsAvailable.DailyChallenges);
	}


	/// <summary>
	/// The popup plays at once, together with the arrow, only when no other popup is queued;
	/// otherwise it waits for its turn.
	/// </summary>
	public void ShowDailyChallengeCompleted(AServDailyChallengesResponse.DailyChallengeInfo aDailyChallenge)
	{
		GameObject completedPrefab = Instantiate(DailyChallengeCompletedPrefab) as GameObject;
		completedPrefab.transform.SetParent(HeaderCanvas,false);
		completedPrefab.GetComponent<DailyChallengePopupCompleted>().SetDailyChallenge(aDailyChallenge);
		completedPrefab.GetComponent<DailyChallengePopupCompleted>().SetText(ConstructMessage(aDailyChallenge));
		completedPrefab.GetComponent<DailyChallengePopupCompleted>().SetMoneyCounter(PokerMisc.FormatChipAmountWithDollarSign(aDailyChallenge.chipreward));

		if(_completeAnimationQueue.Count == 0 && _progressAnimationQueue.Count == 0)
		{
			completedPrefab.GetComponent<Animator>().SetTrigger("Play");
			ShowArrowOnDailyChallengeButton();
		}

		_completeAnimationQueue.Add(completedPrefab);
	}


	/// <summary>
	/// Removes a finished completed popup and starts the next one, giving the remaining completed
	/// popups precedence over progress popups.
	/// </summary>
	public void RemoveCompleteAnimationFromQueue(GameObject completePrefab)
	{
		_completeAnimationQueue.Remove(completePrefab);
		if(_completeAnimationQueue.Count > 0)
		{
			_completeAnimationQueue[0].GetComponent<Animator>().SetTrigger("Play");
			ShowArrowOnDailyChallengeButton();
		}
		else if (_progressAnimationQueue.Count > 0)
		{
			_progressAnimationQueue[0].GetComponent<Animator>().SetTrigger("Play");
		}

	}

	
	public void ShowDailyChallengeProgress(AServDailyChallengesResponse.DailyChallengeInfo aDailyChallenge)
	{
		GameObject progressPrefab = Instantiate(DailyChallengeProgressPrefab) as GameObject;
		progressPrefab.transform.SetParent(HeaderCanvas,false);

		progressPrefab.GetComponent<DailyChallengePopupProgression>().SetText(ConstructMessage(aDailyChallenge));

		// For targets of 1000 or more, both numbers use chip formatting; smaller targets show raw
		// counts such as (3/5).
		if(aDailyChallenge.times >= 1000)
		{
			progressPrefab.GetComponent<DailyChallengePopupProgression>().SetProgress("(" + PokerMisc.FormatChipAmount(aDailyChallenge.counter) + "/" + PokerMisc.FormatChipAmount(aDailyChallenge.times) + ")");
		}
		else
		{
			progressPrefab.GetComponent<DailyChallengePopupProgression>().SetProgress("(" + aDailyChallenge.counter + "/" + aDailyChallenge.times + ")");
		}

		if(_progressAnimationQueue.Count == 0 && _completeAnimationQueue.Count == 0)
		{
			progressPrefab.GetComponent<Animator>().SetTrigger("Play");
		}

		_progressAnimationQueue.Add(progressPrefab);
	}


	/// <summary>
	/// Uses the same hand-over as for completed popups, so a queued completed popup plays before
	/// the remaining progress popups.
	/// </summary>
	public void RemoveProgressAnimationFromQueue(GameObject progressPrefab)
	{
		_progressAnimationQueue.Remove(progressPrefab);
		if(_completeAnimationQueue.Count > 0)
		{
			_completeAnimationQueue[0].GetComponent<Animator>().SetTrigger("Play");
			ShowArrowOnDailyChallengeButton();
		}
		else if (_progressAnimationQueue.Count > 0)
		{
			_progressAnimationQueue[0].GetComponent<Animator>().SetTrigger("Play");
		}
	}


	/// <summary>
	/// Chooses how to fill the template by key: hand, location and tier names come from param, and
	/// chip amounts come from param or, for earn_wealth, from times. Other keys fall back on the
	/// numbers: if both are zero the template is used as is, if param is zero times is used, and
	/// otherwise param is used. A null challenge gives an empty string.
	/// </summary>
	public string ConstructMessage(AServDailyChallengesResponse.DailyChallengeInfo aDailyChallenge)
	{
		if(aDailyChallenge == null)
		{
			return string.Empty;
		}

		if(aDailyChallenge.key.Equals("win_with_hand") ||
		   aDailyChallenge.key.Equals("win_with_hand_or_better") ||
		   aDailyChallenge.key.Equals("get_hand_or_better"))
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key], PokerMisc.GetHandByID(aDailyChallenge.param).ToUpper());
		}
		else if (aDailyChallenge.key.Equals("play_round_in_location") ||
		         aDailyChallenge.key.Equals("win_round_in_location"))
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key], Enum.GetName(typeof(Location), aDailyChallenge.param).ToUpper());
		}
		else if (aDailyChallenge.key.Equals("win_pot") ||
		         aDailyChallenge.key.Equals("win_valuable_fortuneitem"))
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key], PokerMisc.FormatChipAmountWithDollarSign(aDailyChallenge.param));
		}
		else if (aDailyChallenge.key.Equals("earn_wealth"))
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key], PokerMisc.FormatChipAmountWithDollarSign(aDailyChallenge.times));
		}
		else if (aDailyChallenge.key.Equals("play_round_in_tier") ||
		         aDailyChallenge.key.Equals("win_round_in_tier"))
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key], Enum.GetName(typeof(TIERNAMES), aDailyChallenge.param).ToUpper());
		}
		else if (aDailyChallenge.param == 0 && aDailyChallenge.times == 0)
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key]);
		}
		else if (aDailyChallenge.param == 0 && aDailyChallenge.times != 0)
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key], aDailyChallenge.times);
		}
		else
		{
			return string.Format(DailyChallengeDescriptions[aDailyChallenge.key], aDailyChallenge.param);
		}
	}


	/// <summary>
	/// Does nothing while the challenges dialog is open. On WebGL one arrow points at this
	/// transform. On phones with the side menu closed, a second arrow points at the mini player
	/// info found through the parent SharedUIController; with the menu open, a single arrow points
	/// here. Other devices get no arrow.
	/// </summary>
	private void ShowArrowOnDailyChallengeButton()
	{ 
		if(DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.DailyChallenges)
		{
			return;
		}

		if(MasterUIController.Device == MasterUIController.Devices.WEBGL)
		{
			PointerArrowManager.Instance.Show(transform, PointerArrowManager.ArrowPosition.BottomLeft, "Claim now");
		}
		else if (MasterUIController.Device == MasterUIController.Devices.PHONE)
		{
			if(MobileSideMenuController.MobileSideMenuOpenState == MobileSideMenuController.MobileSideMenuOpenStates.CLOSED)
			{
				PointerArrowManager.ArrowData[] arrowData = new PointerArrowManager.ArrowData[2];
				arrowData[0] = new PointerArrowManager.ArrowData() {
					TransformToPoint = GetComponentInParent<SharedUIController>().GetComponentInChildren<MiniPlayerInfo>().transform,
					ArrowPosition = PointerArrowManager.ArrowPosition.BottomLeft,
					Text = "Claim now"
				};

				arrowData[1] = new PointerArrowManager.ArrowData() {
					TransformToPoint = transform,
					ArrowPosition = PointerArrowManager.ArrowPosition.UpperLeft,
					Text = "Claim now"
				};

				PointerArrowManager.Instance.Show(arrowData);
			}
			else
			{
				PointerArrowManager.Instance.Show(transform, PointerArrowManager.ArrowPosition.UpperLeft, "Claim now");
			}
		}
	}


	/// <summary>
	/// Rebuilds the wrappers on the first update or on a major one, while minor updates keep the
	/// current ones. Old wrappers stop listening first so they no longer track progress. Challenges
	/// that are both finished and claimed are skipped.
	/// </summary>
	void HandleDailyChallengesUpdated (bool aMajor)
	{
		if(_dailyChallenges == null || aMajor)
		{
			if(_dailyChallenges != null)
			{
				for (int i = 0; i < _dailyChallenges.Count; i++) 
				{
					_dailyChallenges[i].StopListeningProgress();
					_dailyChallenges[i] = null;
				}
			}

			_dailyChallenges = new List<DailyChallenge>();
			foreach (var item in PokerIQLogic.Instance.PlayerModel.DailyChallenges) 
			{
				if(item.finished && item.claimed)
				{
					continue;
				}

				_dailyChallenges.Add(new DailyChallenge(item));
			}
		}
	}
}
