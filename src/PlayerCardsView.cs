using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two hole cards of one seat. The animator shows them held, folded or shown, and the own
/// seat's cards face up.
/// </summary>
public class PlayerCardsView : MonoBehaviour
{
    public Animator CardsAnimator;
    public List<TableCard> tableCards = new List<TableCard>();
    public float DealAnimationTime = 0.3f;

    public TableCard GetTableCard(int aCardIndex)
    {
        return tableCards[aCardIndex];
    }

    /// <summary>
    /// The card starts at the deck's world position and moves to its place in this view.
    /// </summary>
    public void PlayDealAnimation(int aCardIndex, Vector3 aFromPosition)
    {
        TableCard tableCard = tableCards[aCardIndex];
        tableCard.gameObject.SetActive(true);
        tableCard.transform.position = aFromPosition;
        LeanTween.moveLocal(tableCard.gameObject, Vector3.zero, DealAnimationTime).setEase(LeanTweenType.easeOutQuart);
    }

    public void MakeCardsVisibleWithoutAnimation()
    {
        foreach (TableCard tableCard in tableCards)
        {
            tableCard.gameObject.SetActive(true);
            tableCard.transform.localPosition = Vector3.zero;
        }
    }

    public void SetOwnPlayer(bool aOwnPlayer)
    {
        CardsAnimator.SetBool("OwnPlayer", aOwnPlayer);
    }

    public void SetHold()
    {
        SetCardsState(true, false, false);
    }

    public void SetFold()
    {
        SetCardsState(false, true, false);
    }

    public void SetShow()
    {
        SetCardsState(false, false, true);
    }

    private void SetCardsState(bool aHold, bool aFold, bool aShow)
    {
        CardsAnimator.SetBool("Hold", aHold);
        CardsAnimator.SetBool("Fold", aFold);
        CardsAnimator.SetBool("Show", aShow);
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        SetCardsState(false, false, false);
        SetOwnPlayer(false);
        foreach (TableCard tableCard in tableCards)
        {
            tableCard.ResetView();
            tableCard.gameObject.SetActive(false);
        }
    }
}
