/*
 * Persists across scene loads and reports startup milestones to analytics. It records a
 * load-funnel status once the server connects and once authentication succeeds, and
 * SetCanvasParameters stores its string under the ticket key of the canvas parameters.
 */
using UnityEngine;
using Debug = SELRANEX.Debug;

public class CanvasListener : MonoBehaviour {
	private void Start() 
	{
		Debug.LogFormat("CanvasListener::Start", Debug.cat.Network);
		DontDestroyOnLoad(this);

		PokerIQLogic.Instance.IQFront.server.ServerConnectedEvent += this.OnServerConnectedEvent;
		PokerIQLogic.Instance.IQFront.authenticationModel.AuthenticatedEvent += this.OnAuthenticatedEvent;
	}

	public void SetCanvasParameters(string aParameters)
	{
		Debug.LogFormat("Got canvas parameters (parameters: {0})", Debug.cat.General, aParameters);
		PokerIQLogic.Instance.IQFront.canvasParameters["ticket"] = aParameters;
	}

	private void OnServerConnectedEvent(bool aConnected) 
	{
		// False results are ignored, so only a successful connection advances the funnel.
		if (aConnected == true) {
			Debug.LogFormat("OnServerConnectedEvent", Debug.cat.Network);
			SELRANEXAnalytics.UpdateCanvasLoadFunnelStatus("Javaserver connected");
		}
	}

	private void OnAuthenticatedEvent(bool authenticated) 
	{
		if (authenticated == false)
			return;

		Debug.LogFormat("OnAuthenticatedEvent", Debug.cat.Network);
		SELRANEXAnalytics.UpdateCanvasLoadFunnelStatus("IQ connected");
	}
}
