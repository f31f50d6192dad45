/*
 * Animates or instantly sets each seat's hole cards, addressing seats by their index in
 * PlayerCards. DealPlayerCards runs a coroutine that walks a list of seat indexes, dealing one
 * card per entry at 0.2-second intervals, and raises the static PlayerCardsDealt event when the
 * list is done. During dealing only the own seat gets card faces; other seats get them through
 * ShowCards. The context-menu methods feed fixed test data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System.Linq;

public class DealCardsPlayerView : DealCardsView
{
    public const float PULL_CARDS_BACK_TO_DECK_ANIMATION_LENGTH = 2f;
    public PlayerCardsView[] PlayerCards;
    public Transform PackCard;

    public delegate void PlayerCardsDealtDelegate();
    /// <summary>
    /// Raised only when a full deal completes; ResetView stops the coroutine, so an interrupted
    /// deal never raises it.
    /// </summary>
    public static event PlayerCardsDealtDelegate PlayerCardsDealt;

    private void Start()
    {
        ResetView();
    }

    public void DealPlayerCardsWithoutAnimation(int aPlayerOrder, bool aFolded, int aOwnPlayerIndex)
    {
        PlayerCards[aPlayerOrder].MakeCardsVisibleWithoutAnimation();
        PlayerCards[aPlayerOrder].SetOwnPlayer(aPlayerOrder == aOwnPlayerIndex);
        // Folded seats still have their cards made visible first, then shown in the fold state.
        if (!aFolded)
        {
            PlayerCards[aPlayerOrder].SetHold();
        }
        else
        {
            PlayerCards[aPlayerOrder].SetFold();
        }
    }

    public void DealPlayerCards(IList<int> aPlayerOrderList, IList<Card> aOwnCards, int aOwnPlayerIndex)
    {
        StartCoroutine(DealPlayerCardsCoroutine(aPlayerOrderList, aOwnCards, aOwnPlayerIndex));
    }

    private void DealSinglePlayerCard(int aPlayerOrder, int aCardIndex, IList<Card> aOwnCards, int aOwnPlayerIndex)
    {
        TableCard tableCard = PlayerCards[aPlayerOrder].GetTableCard(aCardIndex);
        PlayerCards[aPlayerOrder].PlayDealAnimation(aCardIndex, PackCard.position);
        PlayerCards[aPlayerOrder].SetOwnPlayer(aPlayerOrder == aOwnPlayerIndex);
        PlayerCards[aPlayerOrder].SetHold();
        // Only the own seat receives face values, taken from aOwnCards at the same card index, so
        // that list needs an entry for each card index dealt to it.
        if (aPlayerOrder == aOwnPlayerIndex)
        {
            tableCard.SetCard(aOwnCards[aCardIndex]);
        }
        MasterAudio.PlaySoundAndForget(AudioBank.Instance.CardsDeal);
    }

    private IEnumerator DealPlayerCardsCoroutine(IList<int> aPlayerOrderList, IList<Card> aOwnCards, int aOwnPlayerIndex)
    {
        Debug.Log("DealPlayerCardsCoroutine");
        var dealtOrders = new List<int>();

        // Deal Player Cards
        foreach (int playerOrder in aPlayerOrderList)
        {
            // A seat's first appearance in the list gets card 0 and any later one card 1. Example:
            // [0, 1, 2, 0, 1, 2] deals card 0 to seats 0 to 2, then card 1 to each.
            int cardIndex = dealtOrders.Contains(playerOrder) ? 1 : 0;
            DealSinglePlayerCard(playerOrder, cardIndex, aOwnCards, aOwnPlayerIndex);
            dealtOrders.Add(playerOrder);
            // Each card adds 0.2 seconds, so 18 entries take about 3.6 seconds before the event
            // fires.
            yield return new WaitForSeconds(0.2f);
        }

        if (PlayerCardsDealt != null) { PlayerCardsDealt(); }
    }

    public void ShowCards(int aPlayerOrder, IList<Card> aCards)
    {
        PlayerCards[aPlayerOrder].SetShow();
        // aCards needs at least two entries; the first goes to card 0 and the second to card 1.
        PlayerCards[aPlayerOrder].GetTableCard(0).SetCard(aCards[0]);
        PlayerCards[aPlayerOrder].GetTableCard(1).SetCard(aCards[1]);
    }

    public void FoldCards(int aPlayerOrder)
    {
        PlayerCards[aPlayerOrder].SetFold();
    }

    [ContextMenu("ShowFakeCards")]
    public void ShowFakeCards()
    {
        var cards = new List<Card>();
        Card card = new Card();
        card.suite = Card.Suites.Diamond;
        card.value = 13;
        cards.Add(card);
        cards.Add(card);

        for (int i = 0; i < PlayerCards.Length; i++)
        {
            ShowCards(i, cards);
        }
    }

    [ContextMenu("FoldFakeCards")]
    public void FoldFakeCards()
    {
        for (int i = 0; i < PlayerCards.Length; i++)
        {
            FoldCards(i);
        }
    }

    [ContextMenu("DealFakePlayerCards")]
    public void DealFakePlayerCards()
    {
        var playerOrderList = new List<int>();
        // Two passes over seats 0 to 8 give every seat two entries, so every seat gets both cards,
        // and seat 0 shows the two cards built below.
        for (int i = 0; i < 9; i++)
        {
            playerOrderList.Add(i);
        }
        for (int i = 0; i < 9; i++)
        {
            playerOrderList.Add(i);
        }
        var cards = new List<Card>();
        var card = new Card();
        card.suite = Card.Suites.Club;
        card.value = 12;
        cards.Add(card);

        card = new Card();
        card.suite = Card.Suites.Heart;
        card.value = 11;
        cards.Add(card);

        DealPlayerCards(playerOrderList, cards, 0);
    }

    [ContextMenu("DealFakePlayerCardsWithoutAnimation")]
    public void DealFakePlayerCardsWithoutAnimation()
    {
        for (int i = 0; i < 9; i++)
        {
            // Odd seats are set folded and even seats held, with seat 0 as the own seat.
            DealPlayerCardsWithoutAnimation(i, i % 2 == 1, 0);
        }
    }


    public override void HighlightCards(List<Card> aPokerHand, List<Card> aKickerCards)
    {
        for (int i = 0; i < PlayerCards.Length; i++)
        {
            foreach (TableCard tableCard in PlayerCards[i].tableCards)
            {
                Card card = tableCard.GetCard();
                // A card matches when Equals holds against any card in the union of hand and
                // kickers; matches are highlighted and every other card is dimmed.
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
    }

    public override void ResetHighlightAndDim()
    {
        for (int i = 0; i < PlayerCards.Length; i++)
        {
            foreach (TableCard tableCard in PlayerCards[i].tableCards)
            {
                tableCard.ResetHighlightAndDim();
            }
        }
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        // Stopping coroutines first keeps a running deal from changing cards after they are reset.
        StopAllCoroutines();

        for (int i = 0; i < PlayerCards.Length; i++)
        {
            PlayerCards[i].ResetView();
        }
    }
}
