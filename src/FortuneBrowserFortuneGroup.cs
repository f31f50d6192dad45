using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tier of the fortune browser: the tier's name and a slot per fortune in it. Slots are
/// reused between fills; missing ones are made from FortuneSlotPrefab and extra ones hidden.
/// </summary>
public class FortuneBrowserFortuneGroup : MonoBehaviour
{
	[Header("References")]
	public Text				TierName;
	public RectTransform	FortuneSlotList;
	public GameObject		FortuneSlotPrefab;

	private List<FortuneBrowserFortuneSlot>	_fortuneSlots = new List<FortuneBrowserFortuneSlot>();

	/// <summary>
	/// aFortuneCounts is index-aligned with aFortunes.
	/// </summary>
	public void Init(int aTierID, string aTierName, List<Fortune> aFortunes, List<int> aFortuneCounts, FortuneBrowserFortunesContent aFortunesContent)
	{
		TierName.text = aTierName.ToUpper();

		for (int i = 0; i < aFortunes.Count; i++)
		{
			if (i == _fortuneSlots.Count)
			{
				GameObject tempSlot = Instantiate(FortuneSlotPrefab);
				tempSlot.transform.SetParent(FortuneSlotList, false);
				_fortuneSlots.Add(tempSlot.GetComponent<FortuneBrowserFortuneSlot>());
			}

			_fortuneSlots[i].gameObject.SetActive(true);
			_fortuneSlots[i].Init(aFortuneCounts[i], aFortunes[i], aFortunesContent);
		}

		for (int i = aFortunes.Count; i < _fortuneSlots.Count; i++)
		{
			_fortuneSlots[i].gameObject.SetActive(false);
		}
	}
}
