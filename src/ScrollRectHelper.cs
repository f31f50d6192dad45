using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// adds a different scrolling sensitivity for mac and windows to a scroll rect
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectHelper : MonoBehaviour 
{
	const float MAC_SCROLL_SENSITIVITY = 1f;
	const float WINDOWS_SCROLL_SENSITIVITY = 50f;
	
	ScrollRect _scrollRect;

	// Use this for initialization
	void Awake() 
	{
		_scrollRect = GetComponent<ScrollRect>();

		// Any operating system string not containing windows, matched case-insensitively, gets the
		// small value, so Linux and others behave as macOS here.
		if(_scrollRect != null)
			_scrollRect.scrollSensitivity = SystemInfo.operatingSystem.ToLower().Contains("windows") ? WINDOWS_SCROLL_SENSITIVITY : MAC_SCROLL_SENSITIVITY;
	}
}
