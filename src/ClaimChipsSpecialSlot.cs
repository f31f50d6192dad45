using UnityEngine;
using System.Collections;

public class ClaimChipsSpecialSlot : MonoBehaviour
{
  [Header("Connect Animator with trigger StartAnimation")]
  public Animator animationController;
  public float delayAnimationStart = 1.5f;

  /// <summary>
  /// After the start delay every object in this transform gets activated and the animator is triggered.
  /// Reason: we don't have alpha or active animations.
  /// </summary>
  IEnumerator ParticleAnimationHack()
  {
    yield return new WaitForSeconds(delayAnimationStart);
    foreach (Transform child in transform)
    {
      child.gameObject.SetActive(true);
    }
    if (animationController != null)
    {
      animationController.SetTrigger("StartAnimation");
    }
  }

  /// <summary>
  /// Children have to be hidden before the object is activated, otherwise they show for the length
  /// of the start delay.
  /// </summary>
  public void Init()
  {
    // hide all child gameobject
    foreach (Transform child in transform)
    {
      child.gameObject.SetActive(false);
    }
    // activate gameobject
    gameObject.SetActive(true);
    // Started by name, so renaming the coroutine breaks this call without a compile error.
    StartCoroutine("ParticleAnimationHack");
  }
}
