/*
 * Animates a lobby location card when the pointer moves over it, and only on the WebGL device.
 * Pointer enter and exit both go to HoverLocationCard, which first cancels running tweens and then
 * starts LeanTween alpha and value tweens. The value tweens call RaiseLocation, RaiseGlow and
 * ScaleShadowX each frame, and each of these writes a single axis. When DustMotes is assigned, it
 * is given the spotlight rect during a hover and has it cleared afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LobbyLocationAnimator : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[Header("References")]
	public DustMoteFX DustMotes;

	[Header("UI Elements")]
	public RectTransform SpotlightRect;
	public RectTransform ShadowRect;
	public RectTransform GlowRect;
	public RectTransform LocationRect;
	public RectTransform ChooseTable;

	[Header("Hover Highlights")]
	public Image TopRim;
	public Sprite TopRimNormal;
	public Sprite TopRimHilite;

	/// <summary>
	/// Set once in Awake, so dust effects are only touched when a DustMotes reference exists.
	/// </summary>
	private bool _hiliteDustAvailable;
	/// <summary>
	/// A 10% enlargement of ChooseTable on WebGL hover.
	/// </summary>
	private Vector2 _chooseButtonHilite = new Vector2(1.1f, 1.1f);

	void Awake()
	{
		if (DustMotes != null)
		{
			_hiliteDustAvailable = true;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Needs a LobbyLocation component on the same GameObject. Locations the player cannot
		// access never start the hover, while exit runs without this check.
		if (!GetComponent<LobbyLocation>().PlayerCanAccessLocation())
		{
			return;
		}

		if (MasterUIController.Device == MasterUIController.Devices.WEBGL)
		{
			HoverLocationCard(true);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (MasterUIController.Device == MasterUIController.Devices.WEBGL)
		{
			HoverLocationCard(false);
		}
	}

	public void OnChooseTableHover(bool aActive)
	{
		// Only the WebGL device reacts; on other devices neither branch changes anything.
		if (MasterUIController.Device == MasterUIController.Devices.WEBGL && aActive)
		{
			ChooseTable.localScale = _chooseButtonHilite;
			TopRim.sprite = TopRimNormal;
		}
		else if (MasterUIController.Device == MasterUIController.Devices.WEBGL)
		{
			ChooseTable.localScale = Vector2.one;
			TopRim.sprite = TopRimHilite;
		}
	}

	private void HoverLocationCard(bool aActive)
	{
		// Cancelling first stops an unfinished enter tween and a new exit tween from writing the
		// same properties in the same frames during a quick enter and exit.
		LeanTween.cancel(GlowRect.gameObject);
		LeanTween.cancel(SpotlightRect.gameObject);
		LeanTween.cancel(LocationRect.gameObject);

		if (aActive)
		{
			if (_hiliteDustAvailable)
			{
				DustMotes.LocationSpotlightRect = SpotlightRect;
			}

			TopRim.sprite = TopRimHilite;

			LeanTween.alpha(GlowRect, 1f, 0.5f);
			LeanTween.alpha(SpotlightRect, 0.2f, 1f).setEase(LeanTweenType.easeOutQuint);

			// For example, the card rises from its current y to 20 over 0.5 s, and on exit it
			// returns to 0 over 1 s while the glow settles at -2.
			LeanTween.value(LocationRect.gameObject, RaiseLocation, LocationRect.localPosition.y, 20f, 0.5f).setEase(LeanTweenType.easeOutQuint);
			LeanTween.value(GlowRect.gameObject, RaiseGlow, GlowRect.localPosition.y, 20f, 0.5f).setEase(LeanTweenType.easeOutQuint);

			LeanTween.value(ShadowRect.gameObject, ScaleShadowX, ShadowRect.localScale.x, 1.1f, 0.5f).setEase(LeanTweenType.easeOutQuint);
		}
		else
		{
			if (_hiliteDustAvailable)
			{
				DustMotes.LocationSpotlightRect = null;
			}

			TopRim.sprite = TopRimNormal;

			LeanTween.alpha(GlowRect, 0f, 1f);
			LeanTween.alpha(SpotlightRect, 0f, 1f).setEase(LeanTweenType.easeInQuint);
			LeanTween.value(LocationRect.gameObject, RaiseLocation, LocationRect.localPosition.y, 0f, 1f).setEase(LeanTweenType.easeOutQuint);
			LeanTween.value(GlowRect.gameObject, RaiseGlow, GlowRect.localPosition.y, -2f, 1f).setEase(LeanTweenType.easeOutQuint);

			LeanTween.value(ShadowRect.gameObject, ScaleShadowX, ShadowRect.localScale.x, 1f, 0.5f).setEase(LeanTweenType.easeOutQuint);
		}
	}

	/// <summary>
	/// LeanTween callback. Only y is replaced. The Vector2 copy turns back into a Vector3 with z
	/// set to 0, and the same happens to the scale z in ScaleShadowX.
	/// </summary>
	private void RaiseLocation(float aPosition)
	{
		Vector2 position = LocationRect.localPosition;
		position.y = aPosition;
		LocationRect.localPosition = position;
	}

	private void RaiseGlow(float aPosition)
	{
		Vector2 position = GlowRect.localPosition;
		position.y = aPosition;
		GlowRect.localPosition = position;
	}

	private void ScaleShadowX(float aScaleX)
	{
		Vector2 scale = ShadowRect.localScale;
		scale.x = aScaleX;
		ShadowRect.localScale = scale;
	}
}
