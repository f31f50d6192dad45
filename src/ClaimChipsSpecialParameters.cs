/*
 * Carries the claimed chip amount and an animation choice into ClaimChipsSpecialDialog.Init. The
 * enum's position becomes the AnimationPrefabs index: EmoticonBundle is 0 and DailyChallenge is 1.
 */
using UnityEngine;

public class ClaimChipsSpecialParameters : PokerDialogParameters
{
  public enum AnimationIndex
  {
    EmoticonBundle,
    DailyChallenge
  }

  public long ChipAmount { get; private set; }
  public AnimationIndex animationIndex;

  public ClaimChipsSpecialParameters(long aChipAmount, AnimationIndex aAnimationIndex, System.Action<CloseReason> aDialogClosedNotify = null)
    : base(aDialogClosedNotify)
  {
    ChipAmount = aChipAmount;
    animationIndex = aAnimationIndex;
  }
}
