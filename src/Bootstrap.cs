using UnityEngine;
using System.Collections;
using Debug = SELRANEX.Debug;

public class Bootstrap : MonoBehaviour 
{
	public GameObject Splash;

	/**
     * Implementation
     */
	void Awake()
	{
        Debug.Log("Bootstrap.Awake: Starting up!", Debug.cat.General);
        Debug.Active = PokerConfig.GetDebug();
		Splash.SetActive (true);
	}
	

	// Use this for initialization
	void Start () 
    {
		SELRANEXAnalytics.MixpanelMode = SELRANEXAnalytics.MixpanelModes.AllowTransactions;
		SELRANEXAnalytics.UpdateCanvasLoadFunnelStatus("Bootstrap started");

        // set fps
        Application.targetFrameRate = 30;
        Debug.LogFormat("Changing fixed timestep to 10 seconds, to prevent physics updates, old setting is {0}", Debug.cat.General, Time.fixedDeltaTime);
        // A 10-second fixed timestep makes FixedUpdate and physics run almost never. The old value
        // is logged above.
        Time.fixedDeltaTime = 10;

        IQ.Config.GAME_NAME = "pokerfortunes";
		IQ.Config.APP_ID = "YOUR_FACEBOOK_APP_ID";
		IQ.Config.APP_NAMESPACE = "poker_fortunes";
		IQ.Config.BUNDLE_PREFIX = "com.sydetix.pokerfortunes.";

		// play store pub key
		IQ.Config.GOOGLE_LICENCE_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

		// create logic interface
		var iqLogic = PokerIQLogic.Instance;
		Debug.Log("Created logic layer for Poker:" + iqLogic, Debug.cat.General);

        // Detect quality level, for debugging purposes
        int qualityLevel = QualitySettings.GetQualityLevel();
        string[] names = QualitySettings.names;
        // The current quality level is an index into QualitySettings.names.
        Debug.Log("Current quality level: " + qualityLevel + ", name: " + names[qualityLevel], Debug.cat.General);

		// ready
		Debug.Log("Bootstrap ready. Loading MasterUI.", Debug.cat.General);
		// The coroutine waits 1.1 seconds before loading MasterUI, so the rest of startup runs
		// first.
		StartCoroutine(this.LoadMasterUI());
	}


    #region Master UI scene loading
    /// <summary>
    /// Loads the master UI.
    /// </summary>
    private IEnumerator LoadMasterUI()
    {
        // delay a little to let start up finish..A HACK
        yield return new WaitForSeconds(1.1f);

        // load scene
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneDefinitions.MASTER_UI);
    }
    #endregion
}
