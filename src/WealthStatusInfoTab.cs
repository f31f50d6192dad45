/*
 * One wealth status tab. Selection is animated by tweening its LayoutElement's minimum height
 * between the unselected and selected values over half a second, and dimming and hiding act on its
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class WealthStatusInfoTab : MonoBehaviour
{
	[Header("Settings")]
	public float TabUnselectedHeight = 230f;

	public float TabSelectedHeight = 260f;

	private bool _currentlySelected;

	private LayoutElement _tabElement;

	private Color32 _dimmedColor = new Color32(128, 128, 128, byte.MaxValue);

	public void SelectTab(bool aSelected)
	{
		// The LayoutElement is fetched on first use, since this can be called before anything else
		// has set it.
		if (_tabElement == null)
		{
			_tabElement = GetComponent<LayoutElement>();
		}
		// A tween starts only when the state changes, and any tween still running on this object
		// is cancelled first so two tweens do not both drive the height.
		if (_currentlySelected != aSelected)
		{
			_currentlySelected = aSelected;
			LeanTween.cancel(base.gameObject);
			LeanTween.value(base.gameObject, ChangeTabHeight, _tabElement.minHeight, aSelected ? TabSelectedHeight : TabUnselectedHeight, 0.5f).setEase(LeanTweenType.easeOutQuart);
		}
	}

	public void HideTab(bool aHide)
	{
		GetComponent<Image>().enabled = !aHide;
	}

	public void DimmTab(bool aDimm)
	{
		if (aDimm)
		{
			GetComponent<Image>().color = _dimmedColor;
		}
		else
		{
			GetComponent<Image>().color = Color.white;
		}
	}

	private void ChangeTabHeight(float aHeight)
	{
		_tabElement.minHeight = aHeight;
	}

	/// <summary>
	/// Init can only dim; a tab that is not dimmed keeps its current colour.
	/// </summary>
	public void Init(bool aDimmed)
	{
		if (aDimmed)
		{
			GetComponent<Image>().color = _dimmedColor;
		}
	}
}
