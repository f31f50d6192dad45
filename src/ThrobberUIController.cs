using UnityEngine;

using System.Collections.Generic;

// UI controller for the throbber

public class ThrobberUIController : MonoBehaviour
{
	// Fields -----------------------------------------
	// Enumerations -----------------------------------
	public enum RequestIDs
	{
		/// <summary>
		/// Each value may hold at most one active request at a time, so GENERIC, GAME and
		/// FORTUNEBROWSER can keep the throbber up independently of each other.
		/// </summary>
		GENERIC,
		GAME,
		FORTUNEBROWSER
	}
	
	// UI Elements ------------------------------------
	[Header("UI Elements")]
	public Canvas ThrobberCanvas;
	public RectTransform ThrobberDimmer;
	public Animator ThrobberAnimator;
	
	// Private ----------------------------------------
	// List of requestIDs that have active requests to show the throbber
	private List<RequestIDs> _activeRequestIDs = new List<RequestIDs>();
	
	// Methods  ---------------------------------------
	// Event Handler ----------------------------------
	// Handle throbber show/hide request
	private void HandleThrobberUIRequest(bool aWait, RequestIDs aRequestID)
	{
		// If there is already an active request for this ID, and it's asking to be shown, log a warning and ignore
		if (aWait && _activeRequestIDs.Contains(aRequestID))
		{
			// A second show for the same ID is dropped, not counted, so one hide for that ID is
			// always enough to clear it.
			Debug.LogWarningFormat("ThrobberUIController.HandleThrobberUIRequest (): Throbber was asked to be shown for ID {0}, but that request is already active - ignoring.", aRequestID);
			
			return;
		}

		// If there is NOT an active request for this ID, and it's asking to be hidden, log a warning and ignore
		if (!aWait && !_activeRequestIDs.Contains(aRequestID))
		{
			// An unmatched hide is dropped so it cannot clear another caller's request or change
			// the count.
			Debug.LogWarningFormat("ThrobberUIController.HandleThrobberUIRequest (): Throbber was asked to be hidden for ID {0}, but that request is not currently active - ignoring.", aRequestID);
			
			return;
		}
		
		// If asked to wait, add this aRequestID to the active requests
		if (aWait)
		{
			_activeRequestIDs.Add (aRequestID);
		}
		// If NOT asked to wait, remove this aRequestID from the active requests
		else
		{
			_activeRequestIDs.Remove(aRequestID);
		}

		// If any request is active, display the throbber, if none is active, disable it
		if (_activeRequestIDs.Count > 0 && (!ThrobberDimmer.gameObject.activeSelf || !ThrobberAnimator.gameObject.activeSelf))
		{
			// Enable the throbber
			ThrobberCanvas.enabled = true;
			
			// Show the dimmer and animator game objects
			ThrobberDimmer.gameObject.SetActive (true);
			ThrobberAnimator.gameObject.SetActive (true);
			
			// Initiate the rotating animation of the throbber
			ThrobberAnimator.SetTrigger("Rotate");
			
			// Fade up the throbber dimmer with a LeanTween            
			LeanTween.cancel(ThrobberDimmer.gameObject);
			// The running fade is cancelled first, so a show that arrives during a fade-out is not
			// undone when the old tween calls its completion.
			LeanTween.alpha (ThrobberDimmer, 0.5f, 0.5f);
		}
		else if (_activeRequestIDs.Count == 0 && ThrobberDimmer.gameObject.activeSelf)
		{
			// Hide the animator game object
			ThrobberAnimator.gameObject.SetActive (false);
			
			// Fade the throbber out with a LeanTween
			LeanTween.cancel(ThrobberDimmer.gameObject);
			// The canvas and dimmer stay up until the fade ends, and only then does the cleanup
			// turn them off.
			LeanTween.alpha (ThrobberDimmer, 0.0f, 0.5f).setOnComplete(ThrobberDimmerFadeCleanup);
		}
	}

	// Do the actual cleanup once the dimmer is faded out
	private void ThrobberDimmerFadeCleanup()
	{
		// Disable the canvas
		ThrobberCanvas.enabled = false;
		
		// Hide the dimmer game object, and set animator to idle
		ThrobberDimmer.gameObject.SetActive (false);
		// The dimmer is made inactive here, so the next show passes the activeSelf check again.
		ThrobberAnimator.SetTrigger("Idle");
	}

	// Methods  ---------------------------------------
	public void Init()
	{
		if (ThrobberCanvas != null)
		{
			ThrobberCanvas.enabled = false;	
		}
		
		if (ThrobberDimmer != null)
			ThrobberDimmer.gameObject.SetActive(false);
		
		if (ThrobberAnimator != null)
			ThrobberAnimator.gameObject.SetActive (false);

		// Init returns before subscribing if the dimmer or animator is missing, so
		// HandleThrobberUIRequest never runs against null references.
		if (ThrobberDimmer == null || ThrobberAnimator == null)
		{
			Debug.LogErrorFormat("ThrobberUIController.Init (): ThrobberUI has not been configured properly, disabling it!");
			return;
		}

		// Register with UIEventManager delegation
		UIEventManager.Instance.OnThrobberUIRequest += HandleThrobberUIRequest;
	}

	// Event Handler ----------------------------------
	// Clean up -------------------------------
	private void OnDestroy()
	{
		// Unregister from UIEventManager delegation
		UIEventManager.Instance.OnThrobberUIRequest -= HandleThrobberUIRequest;
	}
}
