/*
 * Plays a chip-claim celebration: chips from the visible piles fly one by one to an end point
 * while an optional prefab animation plays. It then fires the shop status event so the earned
 * amount updates, and the dialog closes itself. Init reads the chip amount and animation index and
 * builds the chip list before ShowDialog starts the coroutine that walks that list. Every wait in
 * the coroutine is derived from the inspector timing fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ClaimChipsSpecialDialog : AbstractPokerDialog
{
  [Header("Settings")]
  public float ChipFlyStartDelay;
  public float ChipDispatchInterval;
  public float SingleChipFlightTime;
  public float ChipFlyEndDelay;
  public Vector3 ChipRotationTarget;
  public int AnimationIndex;
  public Text ChipAmount;

  [Header("UI Elements")]
  public List<GameObject> AnimationPrefabs = new List<GameObject>();
  public Transform ChipPileRoot;
  public Transform ChipMiddlePosition;
  public Transform ChipEndPosition169;
  public Transform ChipEndPosition43;
  public Vector3 ChipScaleTarget;
  public Transform AnimationContainer;
  public bool testFire;
  
  private List<Transform> _chipList = new List<Transform>();

  public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.ClaimChipsSpecial; } }

  private List<Transform> HandleChipPileAtStartup(Transform aChipPile)
  {
    var chipList = new List<Transform>();
    foreach (Transform child in aChipPile)
    {
      chipList.Add(child);
    }

    // Highest chip first.
    chipList.Sort((Transform a, Transform b) => { return b.transform.position.y.CompareTo(a.transform.position.y); });

    return chipList;
  }

  private void StartFlyAnimation()
  {
    SELRANEX.Debug.LogFormat("StartFlyAnimation");

    StartCoroutine(FlyAnimationCoroutine());
  }

  private IEnumerator FlyAnimationCoroutine()
  {
    yield return new WaitForSeconds(ChipFlyStartDelay);

    // The extra animation is skipped if the index is past the end of the list, which includes
    // every index when the list is empty, or if the slot is empty. A prefab without
    // ClaimChipsSpecialSlot is destroyed right after it is created.
    if( AnimationIndex <= AnimationPrefabs.Count - 1 && AnimationPrefabs[AnimationIndex] != null)
    {
      GameObject ani = Instantiate(AnimationPrefabs[AnimationIndex]);
      ani.transform.SetParent(AnimationContainer,false);
      if (ani.GetComponent<ClaimChipsSpecialSlot>() != null)
      {
        ani.GetComponent<ClaimChipsSpecialSlot>().Init();
      }
      else
      {
        SELRANEX.Debug.LogFormat("GameObject without ClaimChipsSpecialSlot.cs in AnimationPrefabs list. Destroying gameObject");
        Destroy(ani);
      }
    }


    for (int chipIndex = 0; chipIndex < _chipList.Count; chipIndex++)
    {
      float delay = chipIndex * ChipDispatchInterval;
      Transform chip = _chipList[chipIndex];

      // Scaling takes 90% of the flight time, so a chip reaches its final size shortly before it
      // lands.
      LeanTween.scale(chip.gameObject, ChipScaleTarget, SingleChipFlightTime*0.9f).setEase(LeanTweenType.easeInSine).setDelay(delay);
      LeanTween.rotateLocal(chip.gameObject, ChipRotationTarget, SingleChipFlightTime).setDelay(delay);

      // 16:9 screens use ChipEndPosition169, and every other aspect uses ChipEndPosition43.
      Vector3 chipEndPosition = MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A16_9
      ? ChipEndPosition169.position : ChipEndPosition43.position;
      Vector3[] flyPath = new[]
      {
        chip.transform.position,
        chip.transform.position,
        ChipMiddlePosition.transform.position,
        chipEndPosition,
        chipEndPosition,// Has to be three (or more) points in input array (Unity's bug)
      };

      LeanTween.moveSpline(chip.gameObject, flyPath, SingleChipFlightTime).setEase(LeanTweenType.easeInOutQuad).setDelay(delay).setOnComplete((object obj) =>
      {
        GameObject tween_GameObject = obj as GameObject;
        tween_GameObject.SetActive(false);
      }).setOnCompleteParam(chip.gameObject);
    }
    // Waits one interval plus one flight, which is when the second chip lands. With 10 chips, an
    // interval of 0.1, a flight of 1 and an end delay of 0.5, this waits 1.1 seconds, then 0.5 + 1
    // + 1 = 2.5, then 2 more. The dialog therefore closes 5.6 seconds after the start delay.
    yield return new WaitForSeconds(ChipDispatchInterval + SingleChipFlightTime);
    UIEventManager.Instance.FireShopStatusCompleted(true); // Update earned chip amount
    float _chipAnimationTime = ChipFlyEndDelay + SingleChipFlightTime + _chipList.Count * ChipDispatchInterval;
    yield return new WaitForSeconds(_chipAnimationTime);
    yield return new WaitForSeconds(2.0f);
    DismissDialog();
  }
 
  #region public methods
  public override void ShowDialog()
  {
    base.ShowDialog();

    StartFlyAnimation();
  }

  public override void HideDialog()
  {
  }
  #endregion init
  public override void Init(PokerDialogParameters aParams = null)
  {
    // Without parameters, as in the testFire path, the amount text and the index keep their
    // inspector values.
    if (aParams != null)
    {
      base.Init(aParams);
      ClaimChipsSpecialParameters param = (ClaimChipsSpecialParameters)aParams;
      ChipAmount.text = PokerMisc.FormatChipAmountWithDollarSign(param.ChipAmount);
      AnimationIndex = (int)param.animationIndex;
    }
    // Populate flying chips list
    foreach (Transform child in ChipPileRoot)
    {
      // check if chip pile is active
      if (!child.gameObject.activeSelf)
      {
        continue;
      }
      List<Transform> chips = HandleChipPileAtStartup(child);
      _chipList.AddRange(chips);
    }

    // Merges all piles into one top-down order, so chips leave by height across piles rather than
    // one pile at a time.
    _chipList.Sort((Transform a, Transform b) => { return b.transform.position.y.CompareTo(a.transform.position.y); });

  }

  private void Start()
  {
    if (testFire)
    {
      Init();
      ShowDialog();
    }
  }


}
