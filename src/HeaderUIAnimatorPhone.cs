using UnityEngine;

/// <summary>
/// Phone layout: only the lobby header moves, and it is pushed further up to hide.
/// </summary>
public class HeaderUIAnimatorPhone : HeaderUIAnimator
{
	#region State change methods

	/// <summary>
	/// Method for handling visual changes based on state changes 
	/// </summary>
	/// <param name="aOldState"></param>
	/// <param name="aNewState"></param>
	protected override void HandleStateChangedEvent(string aOldState, string aNewState)
	{
		if (aOldState == StateEngine.GAME && aNewState == StateEngine.LOBBY)	// Game > Lobby
		{
			LobbyHeader.transform.SetAsLastSibling();
			LeanTween.moveLocal(LobbyHeader, new Vector3(0f, -75f, 0f), 0.8f).setEase(LeanTweenType.easeOutQuint);
		}
		else if (aOldState == StateEngine.LOBBY && aNewState == StateEngine.GAME) // Lobby > Game
		{
			LeanTween.moveLocal(LobbyHeader, new Vector3(0f, 200f, 0f), 0.8f).setEase(LeanTweenType.easeOutQuint);
		}
	}

	#endregion

	/// <summary>
	/// Method for initializing HeaderUIAnimator
	/// </summary>
	public override void Init()
	{
		SELRANEX.Debug.Log("HeaderUIAnimatorPhone::Init", SELRANEX.Debug.cat.INIT);

		// Registers the same handler as the base, and dispatch calls this override; the base
		// OnDestroy unregisters it.
		StateEngine.StateChanged += HandleStateChangedEvent;
	}
}
