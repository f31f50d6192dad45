using UnityEngine;
using SELRANEX;

/// <summary>
/// Slides the lobby and game headers when moving between lobby and table. Any other state change
/// leaves them where they are.
/// </summary>
public class HeaderUIAnimator : MonoBehaviour
{
	[Header("UI Elements")]
	public GameObject LobbyHeader;
	public GameObject GameHeader;

	#region State change methods

	/// <summary>
	/// Method for handling visual changes based on state changes 
	/// </summary>
	/// <param name="aOldState"></param>
	/// <param name="aNewState"></param>
	protected virtual void HandleStateChangedEvent(string aOldState, string aNewState)
	{
		if (aOldState == StateEngine.GAME && aNewState == StateEngine.LOBBY)	// Game > Lobby
		{
			// Brought to the front so the incoming header draws over the one leaving.
			LobbyHeader.transform.SetAsLastSibling();
			// Shown y is -75 for the lobby and -50 for the game; hidden y is 85 for the lobby and
			// 60 for the game.
			LeanTween.moveLocal(LobbyHeader, new Vector3(0f, -75f, 0f), 0.8f).setEase(LeanTweenType.easeOutQuint);
			LeanTween.moveLocal(GameHeader, new Vector3(0f, 60f, 0f), 0.8f).setEase(LeanTweenType.easeOutQuint);
		}
		else if (aOldState == StateEngine.LOBBY && aNewState == StateEngine.GAME) // Lobby > Game
		{
			GameHeader.transform.SetAsLastSibling();
			LeanTween.moveLocal(LobbyHeader, new Vector3(0f, 85f, 0f), 0.8f).setEase(LeanTweenType.easeOutQuint);
			LeanTween.moveLocal(GameHeader, new Vector3(0f, -50f, 0f), 0.8f).setEase(LeanTweenType.easeOutQuint);
		}
	}

	#endregion

	/// <summary>
	/// Method for unregistering events
	/// </summary>
	protected virtual void OnDestroy()
	{
		StateEngine.StateChanged -= HandleStateChangedEvent;
	}

	/// <summary>
	/// Method for initializing HeaderUIAnimator
	/// </summary>
	public virtual void Init()
	{
		SELRANEX.Debug.Log("HeaderUIAnimator::Init", SELRANEX.Debug.cat.INIT);

		StateEngine.StateChanged += HandleStateChangedEvent;
	}
}
