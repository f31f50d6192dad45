using System.Collections.Generic;
using UnityEngine;
using Debug = SELRANEX.Debug;

/// <summary>
/// Fortune viewer to show fortunes in the Fortune Browser.
/// </summary>
public class FortuneViewer : MonoBehaviour
{
	#region Public Properties
	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
	/// <value>The singleton instance.</value>
	public static FortuneViewer Instance
	{
		// Lazily creates the viewer from its prefab, placed away from the scene so its booth
		// cameras film only the models.
		get
		{
			// Check if we already have an instance - otherwise
			// create one
			if (_instance == null)
			{
				// Instantiate the manager from its prefab
				GameObject go = GameObject.Instantiate(
					Resources.Load ("Fortunes/FortuneViewer", typeof(GameObject))
					as GameObject);
				// Set a default position away from the rest of the game
				go.transform.localPosition = new Vector3(0f, 20f, 20f);
				// Get component from game object
				_instance = go.GetComponent<FortuneViewer>();
				// Initialize
				_instance.Init();
			}

			// only makes sense in game - returns valid instance
			return _instance;
		}
	}
	#endregion

	#region Private Properties
	/// <summary>
	/// The singleton instance.
	/// </summary>
	private static FortuneViewer _instance;
	#endregion

	#region Editor Visible
	[Header("UI Elements")]

	/// <summary>
	/// The fortune viewer booths.
	/// </summary>
	public List<FortuneViewerBooth> FortuneBooths = new List<FortuneViewerBooth>();
	#endregion

	#region Public Methods
	/// <summary>
	/// Shows the fortune.
	/// </summary>
	/// <returns>The render texture of the booth used or null if it
	/// couldn't be shown. Hold on to the returned value and configure
	/// your RawImage to use it as its texture.</returns>
	/// <param name="aFortune">Fortune to show</param>
	/// <param name="aRequestID">Request ID</param>
	public RenderTexture ShowFortune(Fortune aFortune, string aRequestID)
	{
		if (aFortune == null)
		{
			Debug.LogWarningFormat("FortuneViewer.ShowFortune (): No fortune was provided. Nothing to show. " +
				"(RequestID: {0})", Debug.cat.UI, aRequestID != null ? aRequestID : "no request ID");

			return null;
		}

		// Always returns a valid index when there is at least one booth; with no booths the access
		// below throws.
		int index = FindBooth(aFortune, aRequestID);

		return FortuneBooths[index].ShowFortune(aFortune, aRequestID);
	}
	
	/// <summary>
	/// Finds an open booth that is either free or hold a request with the same ID.
	/// </summary>
	/// <returns>The booth index.</returns>
	/// <param name="aFortune">Fortune to show</param>
	/// <param name="aRequestID">Request ID</param>
	private int FindBooth(Fortune aFortune, string aRequestID)
	{
		int boothIndex = -1;
		int freeBoothIndex = -1;
		
		// Scan priority: a booth already showing this fortune wins at once, then the first free
		// booth, then the first booth with the same request ID.
		for (var i = 0; i < FortuneBooths.Count; i++)
		{
			// Check if the booth already displays the fortune
			if (FortuneBooths[i].Fortune != null &&
			    aFortune.id == FortuneBooths[i].Fortune.id)
				
			{
				// Have this fortune
				// Move the booth to the end of the list so it counts as used most recently
				FortuneBooths.Add(FortuneBooths[i]);
				// Removing after adding keeps index i valid while copying; the chosen booth ends
				// at the end of the list, so list order runs from least to most recently used.
				FortuneBooths.RemoveAt(i);
				// Set boothIndex to the highest booth index in the list
				return FortuneBooths.Count - 1;
			}
			// Check if the booth is unused
			else if (freeBoothIndex < 0 &&
			         string.IsNullOrEmpty(FortuneBooths[i].RequestID))
				
			{
				// We found an unused booth
				freeBoothIndex = i;
			}
			// Check if we found a booth with the same aRequestID
			else if (boothIndex < 0 &&
			         aRequestID == FortuneBooths[i].RequestID)
				
			{
				// We found a booth with the same request id
				boothIndex = i;
			}
		}
		
		// Check if we found a free booth
		if (freeBoothIndex >= 0)
		{
			// Move the free booth to the end of the list so it counts as used most recently
			FortuneBooths.Add(FortuneBooths[freeBoothIndex]);
			// A free booth beats reusing the caller's own booth, so one requester can show several
			// fortunes at once.
			FortuneBooths.RemoveAt(freeBoothIndex);
			// Set boothIndex to the highest booth index in the list
			return FortuneBooths.Count - 1;
		}
		// Check if we have a booth with the same request id
		else if (boothIndex >= 0)
		{
			// Move this booth to the end of the list so it counts as used most recently
			FortuneBooths.Add(FortuneBooths[boothIndex]);
			FortuneBooths.RemoveAt(boothIndex);
			// Set boothIndex to the highest booth index in the list
			return FortuneBooths.Count - 1;
		}
		
		// Nothing found so far - we'll take the first one
		return 0;
	}

	/// <summary>
	/// Releases the booths used by the specified request ID.
	/// </summary>
	/// <param name="aRequestID">Request ID</param>
	public void ReleaseRequests(string aRequestID)
	{
		for (var i = 0; i < FortuneBooths.Count; i++)
		{
			// Only the request ID is cleared; the model stays loaded so a later request for the
			// same fortune reuses it.
			if (aRequestID == FortuneBooths[i].RequestID)
			{
				FortuneBooths[i].ReleaseRequest();
			}
		}
	}
	#endregion

	#region Initialization
	/// <summary>
	/// Initialize this component
	/// </summary>
	private void Init()
	{
		// Booths must get their render textures before any ShowFortune call returns one.
		for (var i = 0; i < FortuneBooths.Count; i++)
		{
			FortuneBooths[i].Init();
		}
	}
	#endregion
}
