/*
 * Maps a card to its face sprite by suit and value, using one list per suit filled in on the
 * asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardSpriteReference : ScriptableObject
{
    public List<Sprite> Diamonds = new List<Sprite>(13);
    public List<Sprite> Clubs = new List<Sprite>(13);
    public List<Sprite> Hearts = new List<Sprite>(13);
    public List<Sprite> Spades = new List<Sprite>(13);

    public Sprite GetSprite(Card aCard)
    {
        if (aCard == null)
        {
            return null;
        }

        switch (aCard.suite)
        {
            case Card.Suites.Diamond:
                // Values are 1-based: value 1 reads index 0 and value 13 reads index 12. A value
                // outside the list's filled range throws.
                return Diamonds[aCard.value - 1];
            case Card.Suites.Club:
                return Clubs[aCard.value - 1];
            case Card.Suites.Heart:
                return Hearts[aCard.value - 1];
            case Card.Suites.Spade:
                return Spades[aCard.value - 1];
            default:
                return null;
        }
    }
}
