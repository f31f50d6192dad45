/*
 * Animates chips flying between player chip stacks, player bet stacks, the main pot and side pots.
 * Each Play method points the source FlyingChipsView's MoveTarget at the destination view's
 * transform, then calls FlyChips on the source with the amount. Player arrays are indexed by seat
 * order and side pots by pot number. ResetView clears the shared ChipPool and every view, and a
 * context-menu coroutine plays a sample sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class FlyingChipsGroupView : MonoBehaviour
{
    public SimplePool ChipPool;

    [FormerlySerializedAs("MainPotAnimationView")]
    public FlyingChipsView MainPotFlyingChipsView;

    [FormerlySerializedAs("SidePotAnimationViews")]
    public FlyingChipsView[] SidePotFlyingChipsViews;

    [FormerlySerializedAs("PlayerBetStackAnimationViews")]
    public FlyingChipsView[] PlayerBetStackFlyingChipsViews;

    [FormerlySerializedAs("PlayerChipStackAnimationViews")]
    public FlyingChipsView[] PlayerChipStackFlyingChipsViews;

    void Start()
    {

    }

    public void PlayChipStackToBetStackAnimation(int aPlayerOrder, long aChipAmount)
    {
        // MoveTarget is set on every call because one view serves several destinations; a bet
        // stack, for example, flies to its chip stack, the main pot or a side pot. aPlayerOrder
        // must be a valid index in both player arrays.
        PlayerChipStackFlyingChipsViews[aPlayerOrder].MoveTarget = PlayerBetStackFlyingChipsViews[aPlayerOrder].transform;
        PlayerChipStackFlyingChipsViews[aPlayerOrder].FlyChips(aChipAmount);
    }

    public void PlayBetStackToChipStackAnimation(int aPlayerOrder, long aChipAmount)
    {
        PlayerBetStackFlyingChipsViews[aPlayerOrder].MoveTarget = PlayerChipStackFlyingChipsViews[aPlayerOrder].transform;
        PlayerBetStackFlyingChipsViews[aPlayerOrder].FlyChips(aChipAmount);
    }

    public void PlayBetStackToMainPotAnimation(int aPlayerOrder, long aChipAmount)
    {
        PlayerBetStackFlyingChipsViews[aPlayerOrder].MoveTarget = MainPotFlyingChipsView.transform;
        PlayerBetStackFlyingChipsViews[aPlayerOrder].FlyChips(aChipAmount);
    }

    /// <summary>
    /// aSidePot indexes SidePotFlyingChipsViews and aPlayerOrder indexes the bet stacks; either out
    /// of range throws IndexOutOfRangeException.
    /// </summary>
    public void PlayBetStackToSidePotAnimation(int aPlayerOrder, int aSidePot, long aChipAmount)
    {
        PlayerBetStackFlyingChipsViews[aPlayerOrder].MoveTarget = SidePotFlyingChipsViews[aSidePot].transform;
        PlayerBetStackFlyingChipsViews[aPlayerOrder].FlyChips(aChipAmount);
    }

    public void PlayMainPotToChipStackAnimation(int aPlayerOrder, long aChipAmount)
    {
        MainPotFlyingChipsView.MoveTarget = PlayerChipStackFlyingChipsViews[aPlayerOrder].transform;
        MainPotFlyingChipsView.FlyChips(aChipAmount);
    }

    public void PlaySidePotToChipStackAnimation(int aPlayerOrder, int aSidePot, long aChipAmount)
    {
        SidePotFlyingChipsViews[aSidePot].MoveTarget = PlayerChipStackFlyingChipsViews[aPlayerOrder].transform;
        SidePotFlyingChipsViews[aSidePot].FlyChips(aChipAmount);
    }

    [ContextMenu("PlayFakeAnimations")]
    public void PlayFakeAnimations()
    {
        StartCoroutine(PlayFakeAnimationsCoroutine());
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        // Pooled chip objects are disabled first, then every view in all four groups resets its
        // own state.
        ChipPool.DisableAllObjects();
        MainPotFlyingChipsView.ResetView();
        foreach (FlyingChipsView flyingChipsView in SidePotFlyingChipsViews)
        {
            flyingChipsView.ResetView();
        }
        foreach (FlyingChipsView flyingChipsView in PlayerBetStackFlyingChipsViews)
        {
            flyingChipsView.ResetView();
        }
        foreach (FlyingChipsView flyingChipsView in PlayerChipStackFlyingChipsViews)
        {
            flyingChipsView.ResetView();
        }
    }

    /// <summary>
    /// Sample run with one-second pauses: seat 0 bets 1 and sends 5 to the main pot, seat 1 bets 10
    /// and sends 20, then the pot pays 50 to seat 0. This needs at least two entries in each player
    /// array.
    /// </summary>
    public IEnumerator PlayFakeAnimationsCoroutine()
    {
        PlayChipStackToBetStackAnimation(0, 1);
        yield return new WaitForSeconds(1);
        PlayBetStackToMainPotAnimation(0, 5);
        yield return new WaitForSeconds(1);
        PlayChipStackToBetStackAnimation(1, 10);
        yield return new WaitForSeconds(1);
        PlayBetStackToMainPotAnimation(1, 20);
        yield return new WaitForSeconds(1);
        PlayMainPotToChipStackAnimation(0, 50);
    }
}
