/*
 * Finds the best five-card poker hand a player can make from two hole cards and up to five board
 * cards, and returns it as a Score. Before any board card is dealt it just compares the hole
 * cards. Otherwise it tries each five-of-seven pick from MASK, skips picks that include an undealt
 * card, sorts each pick high to low, counts runs of equal values and classifies the hand in
 * realGetScore, from the strongest type down. Score ranks hands by type and then by the cards in
 * the order given, so each branch passes the deciding cards first.
 */
using System;
 
//this class is used to score the best possible hand out of two cards in hands and five cards on table
public class Scoring
{
    /// <summary>
    /// Each row picks exactly five of seven positions, 0 to 4 on the table and 5 and 6 in the hand;
    /// the 21 rows cover every such choice.
    /// </summary>
    static bool[][] MASK = new bool[][] {
        new bool[]{true,true,true,true,true,false,false},
        new bool[]{true,true,true,true,false,true,false},
        new bool[]{true,true,true,true,false,false,true},
        new bool[]{true,true,true,false,true,true,false},
        new bool[]{true,true,true,false,true,false,true},
        new bool[]{true,true,true,false,false,true,true},
        new bool[]{true,true,false,true,true,true,false},
        new bool[]{true,true,false,true,true,false,true},
        new bool[]{true,true,false,true,false,true,true},
        new bool[]{true,true,false,false,true,true,true},
        new bool[]{true,false,true,true,true,true,false},
        new bool[]{true,false,true,true,true,false,true},
        new bool[]{true,false,true,true,false,true,true},
        new bool[]{true,false,true,false,true,true,true},
        new bool[]{true,false,false,true,true,true,true},
        new bool[]{false,true,true,true,true,true,false},
        new bool[]{false,true,true,true,true,false,true},
        new bool[]{false,true,true,true,false,true,true},
        new bool[]{false,true,true,false,true,true,true},
        new bool[]{false,true,false,true,true,true,true},
        new bool[]{false,false,true,true,true,true,true}
    };
 
    //return best score with who cares about showing the hand
    public static Score getScore(Card[] cardsontable, Card[] cardsonhand) {
        // Callers must pass exactly five table slots, with undealt board cards as null, and two
        // hole cards; any other length gives null.
        if (cardsontable.Length!=5 || cardsonhand.Length!=2) return null;
 
        //if there are no cards on the table, whoever has bigger hand wins.
        if (cardsontable[0] == null) {
            // Two equal values count as a pair; otherwise the higher card leads and the lower one
            // is the kicker, e.g. 9 and queen gives high card queen with kicker 9.
            int v1 = cardsonhand[0].valueWithAceAs14;
            int v2 = cardsonhand[1].valueWithAceAs14;
            if (v1 == v2) {
                return new Score(Score.PAIR, array(cardsonhand, 0, 1), null);
            } else if (v1 > v2) {
                return new Score(Score.HIGH_CARD, array(cardsonhand, 0), array(cardsonhand, 1));
            } else {
                return new Score(Score.HIGH_CARD, array(cardsonhand, 1), array(cardsonhand, 0));
            }
        }
 
        // Starts from a NONE score worth 0, so any real hand replaces it; if every pick holds a
        // null card, this NONE score is returned.
        Score bestScore = new Score(Score.NONE, null, null);
 
       //This method compares all 21 possible combinations of the cards on the table and hand. Each combination is sorted from the highest card down.
        for (int i=0;i<MASK.Length;i++) {
            // With only the flop dealt, just one row avoids positions 3 and 4, and after the turn
            // six rows remain; the other rows return null here.
            Card[] pokerhand = getPokerHand( cardsontable, cardsonhand, MASK[i]);
            if (pokerhand != null) {
                Array.Sort(pokerhand, CompareCards);
                int[] counts = countValues(pokerhand);
                Score s = realGetScore(pokerhand, counts);
                // Strictly greater keeps the first of several equally scored picks.
                if (s.getScore() > bestScore.getScore()) {
                    bestScore = s;
                }
            }
        }
        return bestScore;
    }
 
    /// <summary>
    /// Orders by value with ace as 14, highest first; a null second argument sorts after the first.
    /// </summary>
    private static int CompareCards(Card a, Card another)
    {
        if (another==null) return -1;
        int av = a.valueWithAceAs14;
        int bv = another.valueWithAceAs14;
        if (av == bv) return 0;
        if (av < bv) return 1;
        return -1;
    }
 
    /// <summary>
    /// Copies the masked cards in table-then-hand order, and returns null as soon as a chosen slot
    /// is empty.
    /// </summary>
    private static Card[] getPokerHand(Card[] cardsontable, Card[] cardsonhand, bool[] mask) {
        Card[] ret = new Card[5];
        int idx = 0;
        for (int i=0;i<7;i++) {
            if (mask[i]) {
                Card c = i<5 ? cardsontable[i] : cardsonhand[i-5];
                if (c == null) return null;
                ret[idx] = c;
                idx++;
            }
        }
        return ret;
    }
    
    //counts the amount of same cards as sorted.
    // returns int array. first value indicates how many "identical" values the five cards had
    //       next 5 values are empty so algoritm can always work ok
    //       ie -  10,4,3,3,3,2  => returns 3,2,0,0,0,0
    //       ie -  10,10,3,3,3   => returns 2,3,0,0,0,0
    //       ie -  11,10,10,3,2  => returns 2,0,0,0,0,0
    private static int[] countValues(Card[] cards) {
        // Compares value rather than valueWithAceAs14, which gives the same groups. For K,K,7,7,2
        // the runs are 2,2,1 and the remaining slots stay 0.
        int[] COUNTS = new int[6];
        int currentvalue=-1;
        int curindex=0;
        for (int i=0;i<5;i++) {
            int v = cards[i].value;
            if (i == 0) {
                currentvalue = v;
                COUNTS[0] = 1;
            } else if (v == currentvalue) {
                COUNTS[curindex] = COUNTS[curindex]+1;
            } else {
                currentvalue = v;
                curindex++;
                COUNTS[curindex] = 1;
            }
        }
 
        return COUNTS;
    }
 
 
    //calculates the value of cards and returns score object describing the score of the cards
    private static Score realGetScore(Card[] cards, int[] counts) {
        // Checks run from the strongest type down, so the first match wins; e.g. a flush that is
        // also a straight is caught as a straight flush before the flush branch.
        bool sameSuite = isSameSuite(cards);
        Card hiStraight = getHighestStraightCard(cards);
        if (sameSuite && hiStraight!=null) {
            // A straight whose top card has value 1 is ace-high. In the five-high straight the
            // sorted ace sits at index 0 and is moved to the end so the five leads.
            if (hiStraight.value == 1) return new Score(Score.ROYAL_STRAIGHT_FLUSH, array(cards, 0, 1, 2, 3, 4), null);
            if (hiStraight.value == 5) return new Score(Score.STRAIGHT_FLUSH, array(cards, 1, 2, 3, 4, 0), null);
            return new Score(Score.STRAIGHT_FLUSH, array(cards, 0, 1, 2, 3, 4), null);
        }
 
        // Because the cards are sorted, four of a kind is either the first four or the last four
        // cards, with the odd card as kicker.
        if (counts[0] == 4) {
            return new Score(Score.FOUR_OF_KIND, array(cards, 0, 1, 2, 3), array(cards, 4));
        } else if (counts[1] == 4) {
            return new Score(Score.FOUR_OF_KIND, array(cards, 1, 2, 3, 4), array(cards, 0));
        } 
 
        if (counts[0] == 3 && counts[1] == 2) {
            return new Score(Score.FULL_HOUSE, array(cards, 0, 1, 2, 3, 4), null);
        } else if (counts[0] == 2 && counts[1] == 3) {
            // Pair-first full houses are reordered so the three matching cards lead the score,
            // e.g. A,A,8,8,8 is scored as 8,8,8,A,A.
            return new Score(Score.FULL_HOUSE, array(cards, 2, 3, 4, 0, 1), null);        
        }
 
        if (sameSuite) {
            return new Score(Score.FLUSH, array(cards, 0, 1, 2, 3, 4), null);
        }
            
        if (hiStraight!=null) { 
            if (hiStraight.value == 5) return new Score(Score.STRAIGHT, array(cards, 1, 2, 3, 4, 0), null);
            return new Score(Score.STRAIGHT, array(cards, 0, 1, 2, 3, 4), null);
        }
 
        // Trips can sit in the first, middle or last three sorted positions; the two leftover
        // cards go in as kickers in descending order.
        if (counts[0] == 3) {
            return new Score(Score.THREE_OF_KIND, array(cards, 0, 1, 2), array(cards, 3, 4));        
        } else if (counts[1] == 3) {
            return new Score(Score.THREE_OF_KIND, array(cards, 1, 2, 3), array(cards, 0, 4));        
        } else if (counts[2] == 3) {
            return new Score(Score.THREE_OF_KIND, array(cards, 2, 3, 4), array(cards, 0, 1));        
        }
 
        // Two pairs always land in two of the first three runs, and the lone card is the kicker.
        if (counts[0] == 2 && counts[1] == 2) {
            return new Score(Score.TWO_PAIR, array(cards, 0, 1, 2, 3), array(cards, 4));
        } else if (counts[0] == 2 && counts[2] == 2) {
            return new Score(Score.TWO_PAIR, array(cards, 0, 1, 3, 4), array(cards, 2));
        } else if (counts[1] == 2 && counts[2] == 2) {
            return new Score(Score.TWO_PAIR, array(cards, 1, 2, 3, 4), array(cards, 0));
        }
 
        // With one pair, the run index tells where the pair sits; e.g. counts 1,2,1,1 puts it at
        // positions 1 and 2.
        if (counts[0] == 2) {
            return new Score(Score.PAIR, array(cards, 0, 1), array(cards, 2, 3, 4));        
        } else if (counts[1] == 2) {
            return new Score(Score.PAIR, array(cards, 1, 2), array(cards, 0, 3, 4));        
        } else if (counts[2] == 2) {
            return new Score(Score.PAIR, array(cards, 2, 3), array(cards, 0, 1, 4));        
        } else if (counts[3] == 2) {
            return new Score(Score.PAIR, array(cards, 3, 4), array(cards, 0, 1, 2));        
        } else {
            return new Score(Score.HIGH_CARD, array(cards, 0), array(cards, 1, 2, 3, 4));
        }
    }

    //cards MUST be sorted already
    private static Card getHighestStraightCard(Card[] cards) {
        // Tries top values from ace (14) down to five and returns the top card of the first run
        // found.
        for (int i=14;i>=5;i--) {
            Card c = getHighestStraightCard(cards, i);
            if (c!= null) return c;
        }
        return null;
    }
    
    private static Card getHighestStraightCard(Card[] cards, int hivalue) {
        Card highest = null;
        int current = 0;
        // For the five-high straight the leading ace is skipped and counted as the low end, so
        // positions 1 to 4 must hold 5, 4, 3 and 2.
        bool minus = (hivalue == 5) && (cards[0].value == 1);
 
        if (minus) current++;
        for (int i=hivalue;i>hivalue-5;i--) {
            if (i == 1 && minus) continue; //if ace is counted as 1 already, cards might contain two aces.
            // Each sorted card must match the next lower value in turn; any gap or repeated value
            // fails, e.g. 9,8,8,7,6 returns null.
            if (cards[current].valueWithAceAs14 == i) {
                if (highest == null) highest = cards[current];
                current++;
            } else if (cards[current].value == i) {
                current++;
            } else {
                return null;
            }
        }
        return highest;
    }

    /// <summary>
    /// True only when all five cards share one suite.
    /// </summary>
    private static bool isSameSuite(Card[] cards) {
        Card.Suites s1 = cards[0].suite;
        Card.Suites s2 = cards[1].suite;
        Card.Suites s3 = cards[2].suite;
        Card.Suites s4 = cards[3].suite;
        Card.Suites s5 = cards[4].suite;
        return (s1 == s2 && s2 == s3 && s3 == s4 && s4 == s5);
    }
 
    /// <summary>
    /// These helpers build a new array from the given indexes in the given order, and that order
    /// sets how the score weights each card.
    /// </summary>
    private static Card[] array(Card[] cards, int c1) { return new Card[] { cards[c1] }; }
    private static Card[] array(Card[] cards, int c1, int c2) { return new Card[] { cards[c1], cards[c2] }; }
    private static Card[] array(Card[] cards, int c1, int c2, int c3) { return new Card[] { cards[c1], cards[c2], cards[c3] }; }
    private static Card[] array(Card[] cards, int c1, int c2, int c3, int c4) { return new Card[] { cards[c1], cards[c2], cards[c3], cards[c4] }; }
    private static Card[] array(Card[] cards, int c1, int c2, int c3, int c4, int c5) { return new Card[] { cards[c1], cards[c2], cards[c3], cards[c4], cards[c5] }; }
}
