/*
 * Flies the chips of a set of piles along a curve to an end point, one after another from the top
 * down. Start gathers the chips of each pile under ChipPileRoot into one list ordered by height.
 * StartFlyAnimation, run from the inspector context menu, turns on the animator and starts a
 * coroutine that queues the move and rotate tweens for that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClaimChipsAnimationView : MonoBehaviour
{
  public Animator ClaimChipsAnimator;

  public Transform     ChipPileRoot;
  public float         ChipDispatchInterval;
  public float         SingleChipFlyAnimationLength;
  public float         FlyChipsAnimationDelay;

  public Transform     ChipEndPosition;
  public Transform     ChipMiddlePosition;
  public Vector3       ChipRotationTarget;

  private List<Transform> _chipList = new List<Transform>();
  
	void Start ()
	{
	  foreach (Transform child in ChipPileRoot)
	  {
	    List<Transform> chips = HandleChipPileAtStartup(child);
	    _chipList.AddRange(chips);
	  }

	  // Sorts by world height, highest first, so the top chips leave first.
	  _chipList.Sort((Transform a, Transform b) => { return b.transform.position.y.CompareTo(a.transform.position.y); });
	}

  private List<Transform> HandleChipPileAtStartup(Transform aChipPile)
  {
    SELRANEX.Debug.LogFormat("Found chip pile: {0}", aChipPile.name);

    var chipList = new List<Transform>();
    foreach (Transform child in aChipPile)
    {
      SELRANEX.Debug.LogFormat("Found chip: {0} - {1} - {2}", child.name, child.position, child.localPosition);
      chipList.Add(child);
    }

    // Sorts by world y, highest first. Start sorts the merged list again, so this order shows only
    // in the logs below.
    chipList.Sort((Transform a, Transform b) => { return b.transform.position.y.CompareTo(a.transform.position.y); });

    foreach (Transform child in chipList)
    {
      SELRANEX.Debug.LogFormat("Chip Position: {0}", child.position);
    }

    return chipList;
  }


  [ContextMenu("StartFlyAnimation")]
  private void StartFlyAnimation()
  {
    SELRANEX.Debug.LogFormat("StartFlyAnimation");

    ClaimChipsAnimator.enabled = true;
    StartCoroutine(FlyAnimationCoroutine());
  }

  private IEnumerator FlyAnimationCoroutine()
  {
    yield return new WaitForSeconds(FlyChipsAnimationDelay);

    for (int chipIndex = 0; chipIndex < _chipList.Count; chipIndex++)
    {
      // Staggers departures: with an interval of 0.1, chip 3 leaves 0.3 seconds after chip 0. The
      // loop never yields, so every tween is queued in the same frame.
      float delay = chipIndex * ChipDispatchInterval;
      Transform chip = _chipList[chipIndex];

      // Start and end are each listed twice around the middle point, giving a curve from the
      // chip's current position through ChipMiddlePosition to ChipEndPosition.
      Vector3[] flyPath = new[]
      {
        chip.transform.position,
        chip.transform.position,
        ChipMiddlePosition.transform.position,
        ChipEndPosition.position,
        ChipEndPosition.position // Has to be three (or more) points in input array (Unity's bug)
      };

      LeanTween.moveSpline(chip.gameObject, flyPath, SingleChipFlyAnimationLength).setEase(LeanTweenType.easeInOutQuad).setDelay(delay).setOnComplete((object obj) =>
      {
        // The chip is passed in as the completion parameter and hidden as soon as it arrives.
        GameObject tween_GameObject = obj as GameObject;
        tween_GameObject.SetActive(false);
      }).setOnCompleteParam(chip.gameObject);

      LeanTween.rotateLocal(chip.gameObject, ChipRotationTarget, SingleChipFlyAnimationLength).setDelay(delay);
    }
  }
}
