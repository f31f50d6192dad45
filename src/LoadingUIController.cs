using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

/// <summary>
/// Lazily created singleton that survives scene loads so its coroutines are not cut off by the
/// scene change.
/// </summary>
public class LoadingUIController : MonoBehaviour
{
  private static LoadingUIController _instance;

  private IPokerDialog _loadingDialog;

  public static LoadingUIController Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new GameObject().AddComponent<LoadingUIController>();

        _instance.gameObject.name = "LoadingUIController"; // For cleanliness

        DontDestroyOnLoad(_instance.gameObject);
      }

      return _instance;
    }
  }

  #region coroutine scene loading interface
  /// <summary>
  /// Loads the scene additively if it is not loaded yet, showing a loading dialog while doing so, and then invokes the callback.
  /// </summary>
  /// <param name="aSceneToLoad">A scene to load.</param>
  /// <param name="aComponentToLookFor">A component to look for.</param>
  /// <param name="aDelayedMethod">A delayed method.</param>
  /// <param name="aArgument">A argument to pass to the callback.</param>
  public void LoadSceneAndThen<T>(string aSceneToLoad, Type aComponentToLookFor, Action<T> aDelayedMethod, T aArgument)
  {
    // Whether the scene counts as loaded is decided now by searching for any live object of the
    // given component type.
    StartCoroutine(LoadScene(aSceneToLoad, (FindObjectOfType(aComponentToLookFor) != null), DetermineForcedTransition(aSceneToLoad), aDelayedMethod, aArgument));
  }

  public void LoadSceneAndThen<T1, T2>(string aSceneToLoad, Type aComponentToLookFor, Action<T1, T2> aDelayedMethod, T1 aArgument1, T2 aArgument2)
  {
    StartCoroutine(LoadScene(aSceneToLoad, (FindObjectOfType(aComponentToLookFor) != null), DetermineForcedTransition(aSceneToLoad), aDelayedMethod, aArgument1, aArgument2));
  }

  public void LoadSceneAndThen<T1, T2>(string aSceneToLoad, Type aComponentToLookFor, Action<T1, T2> aDelayedMethod1, T1 aArgument1, T2 aArgument2, Action aDelayedMethod2)
  {
    StartCoroutine(LoadScene(aSceneToLoad, (FindObjectOfType(aComponentToLookFor) != null), DetermineForcedTransition(aSceneToLoad), aDelayedMethod1, aArgument1, aArgument2, aDelayedMethod2));
  }
  #endregion

  #region helpers
  /// <summary>
  /// Only the game scene forces the dialog even when already loaded.
  /// </summary>
  private bool DetermineForcedTransition(string aSceneToLoad)
  {
    if (aSceneToLoad == SceneDefinitions.GAME)
      return true;
    else
      return false;
  }

  private DialogUIControllerActual.DialogsAvailable DetermineDialogType(string aSceneToLoad)
  {
    if (aSceneToLoad == SceneDefinitions.GAME)
    {

      return DialogUIControllerActual.DialogsAvailable.Transition;
    }
    else
      return DialogUIControllerActual.DialogsAvailable.Loading;
  }

  /// <summary>
  /// Wait this long for the dialog's show animation before taking it as the current dialog.
  /// </summary>
  private float DetermineDialogAnimationTime(DialogUIControllerActual.DialogsAvailable aDialogType)
  {
    if (aDialogType == DialogUIControllerActual.DialogsAvailable.Transition)
      return 0.25f;
    else
      return 0.8f;
  }
  #endregion

  #region main coroutines
  /// <summary>
  /// Order is dialog up, load, callback, then dialog down, so the callback runs while the loading
  /// UI still covers the screen.
  /// </summary>
  IEnumerator LoadScene<T>(string aSceneToLoad, bool aSceneAlreadyLoaded, bool aForcedTransition, Action<T> aDelayedMethod, T aArgument)
  {
    //if we are trying to load a scene that is already loaded, and we dont want a forced update, dont show a loading screen
    if (!aSceneAlreadyLoaded || aForcedTransition)
    {
      yield return SetUp(aSceneToLoad);
    }

    // Dont load the scene again if its already loaded
    if (!aSceneAlreadyLoaded)
    {
      yield return LoadScene(aSceneToLoad);
    }

    aDelayedMethod(aArgument);

    //if we are trying to load a scene that is already loaded, and we dont want a forced update, leave our current UI and let the menu deal with it
    if (!aSceneAlreadyLoaded || aForcedTransition)
    {
      yield return CleanUp();
    }
  }

  IEnumerator LoadScene<T1, T2>(string aSceneToLoad, bool aSceneAlreadyLoaded, bool aForcedTransition, Action<T1, T2> aDelayedMethod, T1 aArgument1, T2 aArgument2)
  {
    //if we are trying to load a scene that is already loaded, and we dont want a forced update, dont show a loading screen
    if (!aSceneAlreadyLoaded || aForcedTransition)
    {
      yield return SetUp(aSceneToLoad);
    }

    // Dont load the scene again if its already loaded
    if (!aSceneAlreadyLoaded)
    {
      yield return LoadScene(aSceneToLoad);
    }

    aDelayedMethod(aArgument1, aArgument2);

    //if we are trying to load a scene that is already loaded, and we dont want a forced update, leave our current UI and let the menu deal with it
    if (!aSceneAlreadyLoaded || aForcedTransition)
    {
      yield return CleanUp();
    }
  }

  /// <summary>
  /// Same as above, with a second parameterless callback run right after the first.
  /// </summary>
  IEnumerator LoadScene<T1, T2>(string aSceneToLoad, bool aSceneAlreadyLoaded, bool aForcedTransition, Action<T1, T2> aDelayedMethod1, T1 aArgument1, T2 aArgument2, Action aDelayedMethod2)
  {
    //if we are trying to load a scene that is already loaded, and we dont want a forced update, dont show a loading screen
    if (!aSceneAlreadyLoaded || aForcedTransition)
    {
      yield return SetUp(aSceneToLoad);
    }

    // Dont load the scene again if its already loaded
    if (!aSceneAlreadyLoaded)
    {
      yield return LoadScene(aSceneToLoad);
    }

    aDelayedMethod1(aArgument1, aArgument2);
    aDelayedMethod2();

    //if we are trying to load a scene that is already loaded, and we dont want a forced update, leave our current UI and let the menu deal with it
    if (!aSceneAlreadyLoaded || aForcedTransition)
    {
      yield return CleanUp();
    }
  }

  //Loading UI Handlers ---------------------------------
  IEnumerator SetUp(string aSceneToLoad)
  {
    DialogUIControllerActual.DialogsAvailable _dialogToLoad = DetermineDialogType(aSceneToLoad);

    // The fortune browser scene skips the dialog but still shows the throbber.
    if (aSceneToLoad != SceneDefinitions.FORTUNEBROWSER)
    {
      DialogManager.ShowDialog(_dialogToLoad, null, true);
    }

    UIEventManager.Instance.FireThrobberUIRequest(true, ThrobberUIController.RequestIDs.GENERIC);

    yield return new WaitForSeconds(DetermineDialogAnimationTime(_dialogToLoad));

    // Taken after the wait so the dialog shown above is the one CleanUp hides.
    _loadingDialog = DialogManager.CurrentDialog;
  }

  /// <summary>
  /// Loads additively, so the scenes already open stay.
  /// </summary>
  IEnumerator LoadScene(string aSceneToLoad)
  {
    // Load scene
    SceneManager.LoadScene(aSceneToLoad, LoadSceneMode.Additive);

    // Give system events from the previous screen some time to finish
    yield return new WaitForSeconds(0.75f);
  }

  IEnumerator CleanUp()
  {
    // Gives the callback's UI time to settle before the loading dialog goes.
    yield return new WaitForSeconds(0.75f);

    if(_loadingDialog != null)
    {
      _loadingDialog.HideDialog();
    }

    UIEventManager.Instance.FireThrobberUIRequest(false, ThrobberUIController.RequestIDs.GENERIC);
  }
  #endregion
}
