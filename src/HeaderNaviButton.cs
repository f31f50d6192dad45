using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using SELRANEX;

/// <summary>
/// Header tab that grows and swaps sprite when its shared content, an alias of it, or a hover is
/// active. Sibling content opening clears it.
/// </summary>
public class HeaderNaviButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	[Header("Settings")]
	public SharedContent.Types ContentType;

	public List<SharedContent.Types> ContentAliases = new List<SharedContent.Types>();
	public List<SharedContent.Types> SiblingContent = new List<SharedContent.Types>();

	public float HiliteHeight = 110f;
	public float NormalHeight = 100f;

	// Private vars
	private bool _selected = false;
	private LayoutElement _layout;
	private Button _button;
	private Image _image;
	private Sprite _normalSprite;

	/// <summary>
	/// Highlight the navi button when the pointer enters it, unless its content is already active
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerEnter(PointerEventData eventData)
	{
		// Hover does nothing while the content is open, so leaving does not remove a selection
		// highlight.
		if (_button.interactable && !IsContentActive())
		{
			HiliteButton(true);
		}
	}

	/// <summary>
	/// Lose high light when mouse exit the button
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerExit(PointerEventData eventData)
	{
		if (_button.interactable && !IsContentActive())
		{
			HiliteButton(false);
		}
	}

	/// <summary>
	/// OnClick handler for pointer click from mouse and touch. For the side effects when clicked on the navi button check the UIEventManager::FireSharedContentRequest() code
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		UIEventManager.Instance.FireSharedContentRequest(ContentType, ContentAliases);

		if (ContentType == SharedContent.Types.ONAIR)
		{
			SELRANEXAnalytics.SendEventAll("OnAirClicked");
		}
	}

	/// <summary>
	/// Handles for SharedContent request
	/// - On Lobby, only applicable on the right side
	/// </summary>
	/// <param name="aContentType">Which SharedContent is being opened</param>
	/// <param name="aForced">Does not toggle; in other words button can be highlighted separate from content itself</param>
	private void HandleSharedContentRequest(SharedContent.Types aContentType, List<SharedContent.Types> aContentAliases, bool aForced)
	{
		if (!_button.interactable) { return; }

		// Revert to un-highlighted state for both sides
		if (aContentType == SharedContent.Types.NONE)
		{
			_selected = false;
			HiliteButton(false);
		}
		else
		{
			// A request for this type or any alias counts as this button.
			bool pressed = ContentType == aContentType;

			// Loop through aliases to determine if pressed matches any of aliases
			for (int i = 0; i < ContentAliases.Count; i++)
				if (ContentAliases[i] == aContentType)
					pressed = true;

			// Determine if matched content is my sibling so we need to update the state accordingly
			bool sibling = false;

			for (int i = 0; i < SiblingContent.Count; i++)
				if (SiblingContent[i] == aContentType)
					sibling = true;

			// A non-forced request toggles the selection, so a second click on the same content
			// deselects it. A forced request always selects.
			if (pressed)
			{
				if (aForced)
				{
					_selected = true;
					HiliteButton(true);
				}
				else
				{
					_selected = !_selected;
					HiliteButton(_selected);
				}
			}
			else if (!pressed && sibling)
			{
				_selected = false;
				HiliteButton(false);
			}
		}
	}

	/// <summary>
	/// Method that evaluates whether a content is active or not
	/// </summary>
	/// <returns></returns>
	private bool IsContentActive()
	{
		bool active = false;

		if (ContentType == SidebarUIController.ActiveContentLeft ||
			ContentType == SidebarUIController.ActiveContentRight)
		{
			active = true;
		}

		// Loop through aliases to determine if pressed matches any of aliases
		for (int i = 0; i < ContentAliases.Count; i++)
			if (ContentAliases[i] == SidebarUIController.ActiveContentLeft || ContentAliases[i] == SidebarUIController.ActiveContentRight)
				active = true;
		
		return active;
	}

	/// <summary>
	/// Method that handles hiliting a specific button
	/// </summary>
	/// <param name="aHighlight"></param>
	private void HiliteButton(bool aHighlight)
	{
		float height;

		if (aHighlight)
		{
			_image.sprite = _button.spriteState.highlightedSprite;
			height = HiliteHeight;
		}
		else
		{
			_image.sprite = _normalSprite;
			height = NormalHeight;
		}

		// Cancels any running tween on this object first so quick hovers do not fight over
		// minHeight.
		LeanTween.cancel(gameObject);
		// Starts from the current minHeight so an interrupted tween continues from where it
		// stopped.
		LeanTween.value(gameObject, ResizeButton, _layout.minHeight, height, 1f).setEase(LeanTweenType.easeOutQuint);
	}

	/// <summary>
	/// Method that handles the button rezing
	/// </summary>
	/// <param name="aHeight"></param>
	private void ResizeButton(float aHeight)
	{
		_layout.minHeight = aHeight;
	}

	/// <summary>
	/// Unregister events
	/// </summary>
	private void OnDestroy()
	{
		UIEventManager.Instance.OnSharedContentRequest -= HandleSharedContentRequest;
		UIEventManager.Instance.OnMiniPlayerProfileShowHideEvent -= HandleMiniPlayerProfileShowHideEvent;
	}

	/// <summary>
	/// Common initialization
	/// </summary>
	public void Init()
	{
		SELRANEX.Debug.Log("HeaderNaviButton::Init (" + ContentType + ")", SELRANEX.Debug.cat.INIT);

		_layout = GetComponent<LayoutElement>();
		_button = GetComponent<Button>();
		_image = GetComponent<Image>();
		// The authored sprite is cached as the normal look before any highlight replaces it.
		_normalSprite = _image.sprite;

		UIEventManager.Instance.OnSharedContentRequest += HandleSharedContentRequest;
		UIEventManager.Instance.OnMiniPlayerProfileShowHideEvent += HandleMiniPlayerProfileShowHideEvent;
	}

	/// <summary>
	/// Remove the highlight when the mini player profile is shown or hidden
	/// </summary>
	/// <param name="aMiniPlayerProfileOpen"></param>
	/// <param name="aPlayer"></param>
	private void HandleMiniPlayerProfileShowHideEvent(bool aMiniPlayerProfileOpen, IQ.Player aPlayer)
	{
		HiliteButton(false);
	}
}
