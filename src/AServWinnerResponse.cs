/*
 * Describes a pot win: winner indexes, a hand value, the winning cards, amounts, rake, extra gold
 * and fortune items, with a nullable side pot number. WinnerCards compares two card sets by their
 * contents rather than by reference.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class WinnerCards
{
    public List<Card>					pokerhand;
    public List<Card>					kickercards;

    /// <summary>
    /// Equal only when both pokerhand and kickercards match element by element through
    /// TestCardListEquals.
    /// </summary>
    public bool Equals(WinnerCards otherWinnerCards)
    {
        //Regardless if in contents; if A or B is null False
        if (otherWinnerCards == null)
            return false;

        //Compare poker hand
        if (!TestCardListEquals(pokerhand, otherWinnerCards.pokerhand))
            return false;

        //Compare kickers
        if (!TestCardListEquals(kickercards, otherWinnerCards.kickercards))
            return false;

        return true;
    }

    /// <summary>
    /// Two null lists count as equal and one null list does not; otherwise counts must match and
    /// each position is compared with Card.Equals, so order matters: A,K and K,A differ.
    /// </summary>
    private static bool TestCardListEquals(List<Card> listA, List<Card> listB)
    {
        if (listA == null && listB == null)
            return true;

        if ((listA == null && listB != null) || (listA != null && listB == null))
            return false;

        if (listA.Count != listB.Count)
            return false;

        for (int i = 0; i < listA.Count; i++)
        {
            if (!listA[i].Equals(listB[i]))
                return false;
        }

        return true;
    }
}

[Serializable]
public class AServWinnerResponse : AServData
{
    public int?                         sidepot;
	public List<int>					indexes;
	public int							hand;
	public WinnerCards					cards;
	public int							amount; //chips for now only
	public int							totalamount; //chips for now only
	public float						rake;
    public int							extragold;
    public List<FortuneItemsCount>		extraitems;
}
