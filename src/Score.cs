using System;
 
/// <summary>
/// Hand type plus ordered card values, packed into one comparable long.
/// </summary>
public class Score {
 
 
    /// <summary>
    /// Type constants double as indexes into the string tables below, so their values must stay 0
    /// through 10 in this order.
    /// </summary>
    public static int ROYAL_STRAIGHT_FLUSH = 10;
    public static int STRAIGHT_FLUSH = 9;
    public static int FOUR_OF_KIND = 8;
    public static int FULL_HOUSE = 7;
    public static int FLUSH = 6;
    public static int STRAIGHT = 5;
    public static int THREE_OF_KIND = 4;
    public static int TWO_PAIR = 3;
    public static int PAIR = 2;
    public static int HIGH_CARD = 1;
    public static int NONE = 0;

    /// <summary>
    /// Index 0 and 1 are null because NONE and HIGH_CARD get no badge.
    /// </summary>
    public static string[] STRING_FOR_BADGE = new string[] {null, null, "pair", "twopair", "threeofkind", "straight", "flush", "fullhouse", "fourofkind", "sflush", "rsflush"};
    public static string[] SHORT_STRING_FOR_LOG = new string[] { null, "high", "pair", "2pair", "3same", "strght", "flush",  "fullh",  "4same",  "Sflush", "RSflush" };

    private static string[] STRING_FOR_DEBUG = new string[] {null, "High card", "Pair", "Two pair", "Three of a kind", "Straight", "Flush", "Full house", "Four of a kind", "Straight flush", "Royal straight flush"};

    private int type;
    private Card[] pokerhandcards;
    private Card[] kickercards;
    private Card[] allcards;

    //creates a new score object
    //if kickercards != null it means the hand has not five cards, rest are kickercards
    public Score(int type, Card[] pokerhandcards, Card[] kickercards=null) {
        this.type = type;
        this.pokerhandcards = pokerhandcards;
        this.kickercards = kickercards;

        if (pokerhandcards != null) {
            allcards = new Card[5];
            for (int i=0;i<pokerhandcards.Length;i++) allcards[i] = pokerhandcards[i];
            if (kickercards != null) for (int i=0;i<kickercards.Length;i++) allcards[pokerhandcards.Length+i] = kickercards[i];
        }
        //pokerhandcards must contain the exact combination found
        //kickercards must be ordered by the highest value
    }
 
    public override string ToString() {
        // Indexing by type throws if type lies outside 0..10.
        return "[PokerScore: Type='"+STRING_FOR_DEBUG[type]+"', Score=" + getScore()+"]";
    }
 
    //returns the type (as defined in static variables). As higher the better
    public int getType() {
        return type;
    }
 
    //gets description as string. As higher the better.
    public static string getTypeAsString(int aType) {
        return STRING_FOR_DEBUG[aType];
    }
    
    //gets description as string. As higher the better
    public string getTypeAsString() {
        return STRING_FOR_DEBUG[type];
    }
 
    //returns the score. A higher score means a better hand.
    public long getScore() {
        return getScore(5);
    }
 
    //returns the score. A higher score means a better hand.
    //allow x many amount of kickers to be used
    public long getScore(int maxusedkickers) {
        // Checked first because a NONE score has null card arrays.
        if (type == NONE) return 0;
 
        long score = type * 100L*100L*100L*100L*100L; //first 2 numbers count the type, so score = 10xxxx00000000
        //after this part, score is as such 10(type)(A)(B)(C)(D)(E)
 
        //get the amount of cards accessible to us. five from the straight/flush hand, and how many user wants to check
        int totalcards = pokerhandcards.Length + maxusedkickers;

        // Nested checks stop at the first missing card, so short hands such as the two-card
        // pre-flop score still work.
        if (totalcards >= 1 && allcards[0] != null) {
            score += allcards[0].valueWithAceAs14 * 100L*100L*100L*100L;
            if (totalcards >= 2 && allcards[1] != null) {
                score += allcards[1].valueWithAceAs14 * 100L*100L*100L;
                if (totalcards >= 3 && allcards[2] != null) {
                    score += allcards[2].valueWithAceAs14 * 100L*100L;
                    if (totalcards >= 4 && allcards[3] != null) {
                        score += allcards[3].valueWithAceAs14 * 100L;
                        if (totalcards >= 5 && allcards[4] != null) {
                            score += allcards[4].valueWithAceAs14;
                        }
                    }
                }
            }
        }
 
        return score;
    }

    public Card[] getPokerHandCards() {
        return pokerhandcards;
    }
    public Card[] getKickerCards() {
        return kickercards;
    }
}
