/*
 * Pairs an integer hand value with an array of Card objects.
 */
using SELRANEX;
using UnityEngine;

public class BestHand
{
    public int hand;
    public Card[] cards;
}
