/*
 * Developer panel with debug actions: an FPS readout, test popups for the first daily challenge,
 * and buttons that send development commands to the game controller. Other buttons switch
 * backgrounds, toggle a low-quality mode and raise test exceptions. Start and OnHideThisBar flip
 * the button container's active state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Guarantees that the GetComponent&lt;FPSCounter&gt;() call in Start finds a counter.
/// </summary>
[RequireComponent(typeof(FPSCounter))]
public class PokerDebugCommandsController : MonoBehaviour
{
	public Text FpsCounterText;
	
	/// <summary>
	/// Built on the first OnBadQualityClicked call and reused afterwards.
	/// </summary>
	private List<GameObject> _hideObjects;
	/// <summary>
	/// Quality level captured on that first call, restored when toggling back from level 0.
	/// </summary>
	private int _originalQualityLevel;

	private FPSCounter _fpsCounter;

	void Start ()
	{
		_fpsCounter = GetComponent<FPSCounter>();
		
		// Flips the container from its scene state, so a container saved as active starts hidden.
		toggleDebugCommands();
	}
	
	void Update ()
	{
		// The cast truncates, so 59.7 FPS shows as "59 FPS".
		FpsCounterText.text = "" + (int)_fpsCounter.FPS + " FPS";
	}

	public void OnHideThisBar()
	{
		toggleDebugCommands();
	}

	/// <summary>
	/// Uses DailyChallenges[0], so at least one daily challenge must be loaded. The popup goes
	/// under SharedUI/HeaderCanvas with worldPositionStays false, keeping its own local layout.
	/// </summary>
	public void ShowDailyChallengeCompletePopup()
	{
		GameObject dailyChallengePopupCompleted = Instantiate( Resources.Load("Common/DailyChallenges/DailyChallengePopupCompleted") ) as GameObject;
		dailyChallengePopupCompleted.transform.SetParent( GameObject.Find("SharedUI").transform.FindChild("HeaderCanvas"), false );
		
		dailyChallengePopupCompleted.GetComponent<DailyChallengePopupCompleted>().SetDailyChallenge( PokerIQLogic.Instance.PlayerModel.DailyChallenges[0] );
		dailyChallengePopupCompleted.GetComponent<DailyChallengePopupCompleted>().SetText( DailyChallengeNotification.Instance.ConstructMessage(PokerIQLogic.Instance.PlayerModel.DailyChallenges[0]) );
		dailyChallengePopupCompleted.GetComponent<DailyChallengePopupCompleted>().SetMoneyCounter( PokerMisc.FormatChipAmountWithDollarSign((long)PokerIQLogic.Instance.PlayerModel.DailyChallenges[0].chipreward) );
		dailyChallengePopupCompleted.GetComponent<DailyChallengePopupCompleted>().FireAnimateMoneyCounterCoroutine();
		dailyChallengePopupCompleted.GetComponent<Animator>().SetTrigger("Play");
	}

	public void ShowDailyChallengeProgressPopup()
	{
		GameObject dailyChallengePopupProgression = Instantiate( Resources.Load("Common/DailyChallenges/DailyChallengePopupProgression") ) as GameObject;
		dailyChallengePopupProgression.transform.SetParent( GameObject.Find("SharedUI").transform.FindChild("HeaderCanvas"), false );
		
		dailyChallengePopupProgression.GetComponent<DailyChallengePopupProgression>().SetText( DailyChallengeNotification.Instance.ConstructMessage(PokerIQLogic.Instance.PlayerModel.DailyChallenges[0]) );
		// Example: counter 2 and times 5 give "(2/5)".
		dailyChallengePopupProgression.GetComponent<DailyChallengePopupProgression>().SetProgress( "("+PokerIQLogic.Instance.PlayerModel.DailyChallenges[0].counter+"/"+PokerIQLogic.Instance.PlayerModel.DailyChallenges[0].times+")" );
		dailyChallengePopupProgression.GetComponent<Animator>().SetTrigger("Play");
	}

	public void OnWearNoHatClicked()
	{
	}

	public void OnWearHat1Clicked()
	{
	}

	public void OnWearHat2Clicked()
	{
	}

	public void OnSpawnFortunesClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnSpawnFortunesClicked()");
		// Each of these buttons only logs and sends a fixed command string through
		// GameController.DevCmd.
		PokerIQLogic.Instance.GameController.DevCmd("iddqd_fortunes");
	}

	public void OnFillWithBotsClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnFillWithBotsClicked()");
		PokerIQLogic.Instance.GameController.DevCmd("iddqd_fill");
	}

	public void OnMakeBotsAllInClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnMakeBotsAllInClicked()");
		PokerIQLogic.Instance.GameController.DevCmd("iddqd_allin");
	}

	public void OnMakeBotsMinRaiseClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnMakeBotsMinRaiseClicked()");
		PokerIQLogic.Instance.GameController.DevCmd("iddqd_minraise");
	}

	public void OnMakeBotsWinClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnMakeBotsWinClicked()");
		PokerIQLogic.Instance.GameController.DevCmd("iddqd_botswin");
	}

	public void OnMakeBotsPlayFastClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnMakeBotsPlayFastClicked()");
		PokerIQLogic.Instance.GameController.DevCmd("iddqd_fastbots");
	}

	public void OnResetClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnResetClicked()");
		PokerIQLogic.Instance.GameController.DevCmd("iddqd_reset");
	}

	public void ChangeBackground(int aBackgroundIndex)
	{
		Debug.Log("PokerDebugCommandsController.ChangeBackground("+aBackgroundIndex+")");
		// Applies the same index to every PlayerLocationChanger that GameUIController holds.
		foreach (PlayerLocationChanger tChanger in GameUIController.Instance.PlayerLocationChangers)
			tChanger.ChangeBackground(aBackgroundIndex);
	}

	public void ChangeNavigationBar(int aBarIndex)
	{
	}

	public void OnBadQualityClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnBadQualityClicked()");
		// The objects and the starting quality level are looked up only once, so later clicks flip
		// the same set.
		if (_hideObjects == null)
		{
			_hideObjects = new List<GameObject>();
			_hideObjects.Add(GameObject.Find("/GameUI/3D_background"));
			_hideObjects.Add(GameObject.Find("/ProfileUI"));
			_hideObjects.Add(GameObject.Find("/SharedUI"));
			_hideObjects.Add(GameObject.Find("/DialogUI"));
			_hideObjects.Add(GameObject.Find("/LobbyUI"));
			_hideObjects.Add(GameObject.Find("/DailyChallengeUI"));
			
			_originalQualityLevel = QualitySettings.GetQualityLevel();
		}
		
		foreach (GameObject tObject in _hideObjects)
			tObject.SetActive(!tObject.activeSelf);
		
		int tQualityLevel = QualitySettings.GetQualityLevel();
		// Alternates between level 0 and the saved level: with a saved level of 3 the first click
		// sets 0 and the next sets 3 again. Each listed object's active state flips on every
		// click.
		QualitySettings.SetQualityLevel(tQualityLevel==0?_originalQualityLevel:0);
	}

	public void OnCauseExceptionClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnCauseExceptionClicked()");
		// Throws on purpose, to test how an uncaught exception from a UI handler is reported.
		throw new System.Exception("This is an exception for testing");
	}

	public void OnBadServerCmdClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnBadServerCmdClicked()");
		// Sends a bet of -1000 with null fortune items; the next log line runs only if the call
		// returns without throwing.
		PokerIQLogic.Instance.RoundController.Bet(-1000, null);
		Debug.Log("Done calling bad Poker Fortunes server command");
	} 

	public void OnNullReferenceClicked()
	{
		Debug.Log("PokerDebugCommandsController.OnNullReferenceClicked()");
		GameObject b = this.gameObject;
		b = null;
		// Setting the name through the nulled local raises a NullReferenceException on purpose, so
		// the following log line is not reached.
		b.name = "jepulis jee";
		Debug.Log("Done causing null reference");
	}

	private void toggleDebugCommands()
	{
		// FindChild searches direct children only, so DebugButtonContainer must be an immediate
		// child of this object.
		GameObject debugCommands = transform.FindChild("DebugButtonContainer").gameObject;
		debugCommands.SetActive(!debugCommands.activeSelf);
	}

}
