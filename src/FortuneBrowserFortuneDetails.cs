/*
 * Fills the detail panel for the fortune chosen in the browser and keeps at most one slot marked
 * as selected. Each Init moves the highlight from the previously selected slot to the new one, or
 * to none, and then shows or hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details of the fortune selected in the browser; Init without a fortune clears the selection
/// and hides the panel.
/// </summary>
public class FortuneBrowserFortuneDetails : MonoBehaviour
{
	[Header("UI Elements")]
	public GameObject	DetailsPanel;
	public Image		FortuneImage;
	public Text			FortuneName;
	public Text			FortuneValue;
	public Text			FortuneDescription;
	public Text			FortuneCount;

	private FortuneBrowserFortuneSlot	_selectedSlot;

	public void Init()
	{
		SelectSlot(null);
		DetailsPanel.SetActive(false);
	}

	public void Init(int aFortuneCount, Fortune aFortune, FortuneBrowserFortuneSlot aFortuneSlot, IQ.Player aPlayer)
	{
		SelectSlot(aFortuneSlot);
		DetailsPanel.SetActive(true);

		FortuneName.text		= aFortune.name.ToUpper();
		FortuneValue.text		= PokerMisc.FormatChipAmountWithDollarSign(aFortune.chipvalue);
		FortuneDescription.text	= aFortune.description;
		FortuneCount.text		= string.Format("{0} OWNS {1}", aPlayer.firstName.ToUpper(), aFortuneCount);
		FortunePictureCache.Instance.LoadFortunePictureToImage(aFortune, FortuneImage);
	}

	/// <summary>
	/// Unmarks the old slot before storing the new one, so choosing the same slot again still
	/// leaves it marked; a null argument leaves no slot selected.
	/// </summary>
	private void SelectSlot(FortuneBrowserFortuneSlot aFortuneSlot)
	{
		if (_selectedSlot != null)
		{
			_selectedSlot.SetSelected(false);
		}

		_selectedSlot = aFortuneSlot;

		if (_selectedSlot != null)
		{
			_selectedSlot.SetSelected(true);
		}
	}
}
