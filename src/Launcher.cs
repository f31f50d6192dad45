/*
 * Drives the loading screen, made up of a progress bar, optional launcher dialogs and a fade-out
 * that removes the launcher UI. InitProgress sets the segment count, each UpdateProgress call
 * advances the bar by one segment, and HideUI finishes the sequence. The hide coroutine waits for
 * any enabled dialogs, forces the bar full, fades the mask to opaque and destroys the launcher
 * visuals. It may then show a gift claim dialog, sets the static LauncherDone flag and destroys
 * the canvas. The launcher object and its UI camera survive scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IQ;
using Debug = SELRANEX.Debug;

public class Launcher : MonoBehaviour 
{
    #region Private members

    [Header("UI Elements")]
    public GameObject Background;
    public GameObject LogoTwinkle;
    public Image ProgressBar;
    public Transform ProgressBarFill;
    public Text ProgressText;
    public RectTransform FadeMask;
    public GameObject LauncherCanvas;
    public Camera UICamera;

    int _loadProgress;
    bool _loadingDone;
    /// <summary>
    /// Default segment count, used until InitProgress replaces it.
    /// </summary>
    int _loadSegments = 20;
    bool _launcherReadyForLobby = false;

    /// <summary>
    /// Static, so other code can read it without a Launcher reference, and it keeps its value
    /// across scene loads.
    /// </summary>
    static bool _launcherDone = false;

	LauncherDialogs _launcherDialogs;

    #endregion
    #region Properties

	public bool LauncherReadyForLobby 
	{
		get
		{
			return _launcherReadyForLobby;
		}
		private set
		{
			_launcherReadyForLobby = value;
		}
	}

    public static bool LauncherDone {
        get 
		{
            return _launcherDone;
        }
        private set 
		{
            _launcherDone = value;
        }
    }

    #endregion
    #region Init

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
        Debug.Log("Launcher scene loaded.", Debug.cat.General);
    }

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		_launcherDialogs = GetComponent<LauncherDialogs>();
		// Dialogs are set up only when the component exists and is enabled; every later dialog
		// step repeats this test.
		if (_launcherDialogs != null && _launcherDialogs.DialogsEnabled)
		{
			_launcherDialogs.Init(this, FadeMask);
		}

		// keep this instance safe
		DontDestroyOnLoad(this);
		DontDestroyOnLoad(UICamera);

		// ui
		ProgressBar.fillAmount = 0;
        Background.GetComponent<Image>().sprite = Resources.Load("LauncherUI/LauncherBackground", typeof(Sprite)) as Sprite;
		LeanTween.alpha(FadeMask, 0, 1).setEase(LeanTweenType.easeOutQuint);
	}

    #endregion
    #region Public methods

	/// <summary>
	/// Inits the progress.
	/// </summary>
	/// <param name="aSegments">Segments.</param>
	public void InitProgress(int aSegments)
	{
		_loadSegments = aSegments;
		_loadProgress = 0;
		if (ProgressBar != null)
			ProgressBar.fillAmount = (float)_loadProgress / (float)_loadSegments;
	}

	/// <summary>
	/// Updates the progress.
	/// </summary>
	/// <param name="aMessage">A message.</param>
	public void UpdateProgress(string aMessage = "")
	{
		// Once HideCanvas marks loading done, each call only pins the bar full and leaves the text
		// as it was.
		if (_loadingDone)
		{
			ProgressBar.fillAmount = 1;
			return;
		}

		// if loading dialogs are enabled for all players, automatically trigger them when loading is half way
		if (_launcherDialogs != null && _launcherDialogs.DialogsEnabled && 
			_launcherDialogs.ForNewPlayersOnly == false && _launcherDialogs.DialogsTriggered == false)
		{
			// This is checked before the increment: with 20 segments the dialogs fire on the call
			// that finds progress at 11, since 20 / 2 is 10; with 19 segments integer division
			// makes the threshold 9.
			if (_loadProgress > (_loadSegments / 2))
			{
				_launcherDialogs.TriggerLauncherDialogs();
			}
		}


		// Caps progress at the segment count, so extra calls leave the fill at 1 rather than
		// pushing it further.
		if (_loadProgress < _loadSegments)
		{
			_loadProgress ++;
		}

		if (ProgressBar != null) 
		{
			ProgressBar.fillAmount = (float)_loadProgress / (float)_loadSegments;
		}

		ProgressText.text = aMessage;
	}

	/// <summary>
	/// Hides the UI.
	/// </summary>
	public void HideUI()
	{
		StartCoroutine(HideCanvas());
	}

	#endregion
    #region Private methods

	/// <summary>
	/// Hides the canvas.
	/// </summary>
    private IEnumerator HideCanvas()
    {
		// Wait for possible loading dialogs to finish
		if (_launcherDialogs != null && _launcherDialogs.DialogsEnabled)
		{
			_launcherReadyForLobby = true;
			_launcherDialogs.AllowPlayerToProceed();
			// Polls twice a second until the dialogs report done.
			while (_launcherDialogs.DialogsDone == false)
			{
				yield return new WaitForSeconds(0.5f);
			}
			// Turning raycasts on lets the mask catch clicks meant for the UI beneath it while it
			// fades in.
			FadeMask.GetComponent<Image>().raycastTarget = true;
		}


		_loadingDone = true;
		// With _loadingDone already set, this call only fills the bar completely.
		UpdateProgress(string.Empty);

		LogoTwinkle.SetActive(false);

		// fade to black
		LeanTween.alpha(FadeMask, 1, 1).setEase(LeanTweenType.easeOutQuint);
		yield return new WaitForSeconds(1);

		Destroy(Background);
        Destroy(LogoTwinkle);
        Destroy(ProgressBar.gameObject);

   		yield return Resources.UnloadUnusedAssets();

		// Loading dialogs available?
		if (_launcherDialogs != null && _launcherDialogs.DialogsEnabled && _launcherDialogs.GiftAvailable)
		{
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ClaimChipsAnimation, 
				new ClaimChipsAnimationParameters (_launcherDialogs.GiftAmount, null), false);
			LobbyUIController.Instance.ShowGuideArrowOnLasVegas();
		}

		// loading done
        LauncherDone = true;
        LauncherCanvas.SetActive(false);

        Destroy (LauncherCanvas.gameObject);
    }

    void OnDestroy() 
    {
        PokerIQLogic.Instance.Disconnect();
	}

    #endregion
}
