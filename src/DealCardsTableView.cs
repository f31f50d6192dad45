/*
 * Shows the five community cards. Start creates one card under each of the first five
 * TableCardTransforms. The flop, turn and river are then either dealt through the animator in
 * coroutines that callers can yield on, or jumped straight to their end state. Each card receives
 * its face before its animator flag is set. ResetView returns the animator to Idle, clears the
 * flags and cards, and stops running coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System.Linq;

public class DealCardsTableView : DealCardsView
{
    public Animator TableCardAnimator;
    public Transform[] TableCardTransforms;
    /// <summary>
    /// Indexes 0 to 2 hold the flop, 3 the turn and 4 the river.
    /// </summary>
    private List<TableCard> _tableCards;

    private void Start()
    {
        _tableCards = new List<TableCard>();
        // TableCardTransforms needs at least five entries.
        for (int i = 0; i < 5; i++)
        {
            TableCard tableCard = InstantiateTableCard(TableCardTransforms[i]);
            _tableCards.Add(tableCard);
        }
        ResetView();
    }

    public void DealTableCardsWithoutAnimation(IList<Card> aTableCards)
    {
        for (int i = 0; i < aTableCards.Count; i++)
        {
            _tableCards[i].SetCard(aTableCards[i]);
        }

        // The thresholds are cumulative: four cards play flop and turn to their last frame and
        // leave the river alone. Playing at normalized time 1.0 jumps each state to its end, and
        // the flag is set as in the animated path.
        if (aTableCards.Count >= 3)
        {
            TableCardAnimator.Play("DealFlop", 0, 1.0f);
            TableCardAnimator.SetBool("DealFlop", true);
        }
        if (aTableCards.Count >= 4)
        {
            TableCardAnimator.Play("DealTurn", 0, 1.0f);
            TableCardAnimator.SetBool("DealTurn", true);
        }
        if (aTableCards.Count >= 5)
        {
            TableCardAnimator.Play("DealRiver", 0, 1.0f);
            TableCardAnimator.SetBool("DealRiver", true);
        }
    }

    public IEnumerator DealFlopCardsCoroutine(IList<Card> aFlopCards)
    {
        _tableCards[0].SetCard(aFlopCards[0]);
        _tableCards[1].SetCard(aFlopCards[1]);
        _tableCards[2].SetCard(aFlopCards[2]);

        // The faces are assigned before the flag is set, so they are in place when the flop
        // animation starts.
        TableCardAnimator.SetBool("DealFlop", true);

        // Callers that yield on this coroutine continue only after
        // PokerMisc.WaitForAnimationToFinish returns for the DealFlop state.
        yield return StartCoroutine(PokerMisc.WaitForAnimationToFinish(TableCardAnimator, "DealFlop"));
    }

    public IEnumerator DealTurnCardCoroutine(Card aCard)
    {
        Debug.Log("DealTurnCard " + aCard);
        _tableCards[3].SetCard(aCard);

        TableCardAnimator.SetBool("DealTurn", true);

        yield return StartCoroutine(PokerMisc.WaitForAnimationToFinish(TableCardAnimator, "DealTurn"));
    }

    public IEnumerator DealRiverCardCoroutine(Card aCard)
    {
        Debug.Log("DealRiverCard " + aCard);
        _tableCards[4].SetCard(aCard);

        TableCardAnimator.SetBool("DealRiver", true);

        yield return StartCoroutine(PokerMisc.WaitForAnimationToFinish(TableCardAnimator, "DealRiver"));
    }

    public IEnumerator HideTableCards()
    {
        for (int i = 0; i < _tableCards.Count; i++)
        {
            TableCard tableCard = _tableCards[i];
            tableCard.HideCard();
            // Cards are hidden one at a time, 0.2 seconds apart, so five cards take about a
            // second.
            yield return new WaitForSeconds(0.2f);
        }
    }

    private TableCard InstantiateTableCard(Transform targetPosition)
    {
        // Existing children of the slot are removed first, so repeated setup leaves one card per
        // slot.
        PokerMisc.DeleteChildren(targetPosition);

        var cardObject = (GameObject)Instantiate(CardPrefab);
        cardObject.transform.SetParent(targetPosition);
        cardObject.transform.localPosition = Vector3.zero;
        // The card is flipped 180 degrees about x and scaled by 100 relative to its slot.
        cardObject.transform.localEulerAngles = new Vector3(180, 0, 0);
        cardObject.transform.localScale = Vector3.one * 100;
        var tableCard = cardObject.GetComponent<TableCard>();
        return tableCard;
    }

    [ContextMenu("DealFakeTableCards")]
    public void DealFakeTableCards()
    {
        StartCoroutine(DealFakeTableCardsCoroutine());
    }

    private IEnumerator DealFakeTableCardsCoroutine()
    {
        var flopCards = new List<Card>();
        for (int i = 0; i < 3; i++)
        {
            var card = new Card();
            card.suite = Card.Suites.Club;
            // Builds clubs 5, 6 and 7 for the flop; each street below waits for the previous one
            // to finish.
            card.value = i + 5;
            flopCards.Add(card);
        }
        yield return StartCoroutine(DealFlopCardsCoroutine(flopCards));

        var turnCard = new Card();
        turnCard.suite = Card.Suites.Club;
        turnCard.value = 6;
        yield return StartCoroutine(DealTurnCardCoroutine(turnCard));

        yield return StartCoroutine(DealRiverCardCoroutine(turnCard));
    }

    [ContextMenu("DealFakeTableCardsWithoutAnimation")]
    public void DealFakeTableCardsWithoutAnimation()
    {
        var flopCards = new List<Card>();
        // Four cards put the table straight into the turn state.
        for (int i = 0; i < 4; i++)
        {
            var card = new Card();
            card.suite = Card.Suites.Club;
            card.value = i + 5;
            flopCards.Add(card);
        }
        DealTableCardsWithoutAnimation(flopCards);
    }

    [ContextMenu("HideTableCardsWithAnimation")]
    private void HideTableCardsWithAnimation()
    {
        StartCoroutine(HideTableCards());
    }

    public override void HighlightCards(List<Card> aPokerHand, List<Card> aKickerCards)
    {
        foreach (var tableCard in _tableCards)
        {
            Card card = tableCard.GetCard();
            // Each community card is highlighted when it equals any card in the union of hand and
            // kickers, and dimmed otherwise.
            bool cardMatch = aPokerHand.Union(aKickerCards).ToList().Exists(x => x.Equals(card));
            if (cardMatch)
            {
                tableCard.HighlightCard();
            }
            else
            {
                tableCard.DimCard();
            }
        }
    }

    public override void ResetHighlightAndDim()
    {
        foreach (var tableCard in _tableCards)
        {
            tableCard.ResetHighlightAndDim();
        }
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
		// Playing Idle and clearing all three flags undoes both the animated and the instant deal
		// paths, since each of them sets these flags.
		TableCardAnimator.Play("Idle");

        TableCardAnimator.SetBool("DealFlop", false);
		TableCardAnimator.SetBool("DealTurn", false);
		TableCardAnimator.SetBool("DealRiver", false);

        for (int i = 0; i < _tableCards.Count; i++)
        {
            var tableCard = _tableCards[i];
            tableCard.ResetView();
        }

        // Also stops any running deal or hide coroutine.
        StopAllCoroutines();
    }
}
