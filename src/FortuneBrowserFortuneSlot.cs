using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One fortune in the browser with the shown player's count; fortunes the player does not own
/// are dimmed. SlotClicked is the slot button's target.
/// </summary>
public class FortuneBrowserFortuneSlot : MonoBehaviour
{
	[Header("UI Elements")]
	public Image		FortuneImage;
	public Text			FortuneCount;
	public GameObject	SelectedIndicator;

	private int								_fortuneCount;
	private Fortune							_fortune;
	private FortuneBrowserFortunesContent	_fortunesContent;

	public void Init(int aFortuneCount, Fortune aFortune, FortuneBrowserFortunesContent aFortunesContent)
	{
		_fortuneCount		= aFortuneCount;
		_fortune			= aFortune;
		_fortunesContent	= aFortunesContent;

		FortuneCount.text	= "x" + aFortuneCount;
		FortuneImage.color	= aFortuneCount > 0 ? Color.white : new Color(1f, 1f, 1f, 0.4f);
		FortunePictureCache.Instance.LoadFortunePictureToImage(aFortune, FortuneImage);
		SetSelected(false);
	}

	public void SlotClicked()
	{
		_fortunesContent.FortuneClicked(_fortuneCount, _fortune, this);
	}

	public void SetSelected(bool aSelected)
	{
		SelectedIndicator.SetActive(aSelected);
	}
}
