/*
 * Base class holding the card prefab and no-op highlight hooks that the player and table card
 * views override.
 */
using UnityEngine;
using System.Collections.Generic;

public class DealCardsView : MonoBehaviour
{
    public GameObject CardPrefab;

    private void Start()
    {

    }

    public virtual void HighlightCards(List<Card> aPokerHand, List<Card> aKickerCards)
    {
    }

    public virtual void ResetHighlightAndDim()
    {
    }
}
