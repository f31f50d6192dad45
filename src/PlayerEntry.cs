/*
 * Holds one player's part of a round log: hole cards, fold state, winnings and, after finalizing,
 * the best five-card hand and its name. Setters and SetWinner raise events as data arrives, so a
 * view can update while the round runs. FinalizeEntry scores the hand against the table cards
 * through Scoring, so it has to run after the hole cards and board are known.
 */
using System.Collections.Generic;
public class PlayerEntry: LogEntry
{
    public PlayerEntry(Player aPlayer, bool aIsSelf):base(LogType.Player)
    {
        _player = aPlayer;
        _isSelf = aIsSelf;
        _finalHand = new List<Card>();
    }

    public event PokerDelegates.CardsHandler HandCardsRevealedEvent;
    public event PokerDelegates.CardsHandler FinalHandRevealedEvent;
    public event PokerDelegates.StringHandler HandValueRevealedEvent;
    public event PokerDelegates.IntHandler SidepotWonEvent;
    public event PokerDelegates.IntHandler MainpotWonEvent;

    public string HandType
    {
        get { return _handType; }
    }

    public bool IsSelf
    {
        get { return _isSelf; }
    }

    public bool IsWinner
    {
        get { return _isWinner; }
    }

    public bool IsMainPotWinner
    {
        get { return _isMainPotWinner; }
    }

    public int AmountWon
    {
        get { return _amountWon; }
    }

    public Player Player
    {
        get { return _player; }
    }

    public void Fold()
    {
        _folded = true;
    }
    public bool HasFolded
    {
        get { return _folded;  }
    }

    /// <summary>
    /// Every set raises HandCardsRevealedEvent, including a set to null.
    /// </summary>
    public List<Card> HandCards
    {
        get
        {
            return _handCards;
        }
        set
        {
            _handCards = value;
            if (HandCardsRevealedEvent != null) HandCardsRevealedEvent(_handCards);
        }
    }

    public List<Card> FinalHand
    {
        get { return _finalHand; }
    }

    public bool IsFinalized
    {
        get { return _isFinalized; }
    }

    /// <summary>
    /// Amounts add up across calls, so a player who wins the main pot and a side pot ends with
    /// their sum; IsMainPotWinner keeps only the last call's value.
    /// </summary>
    public void SetWinner(bool aMainPot, int aAmount)
    {
        _isWinner = true;
        _isMainPotWinner = aMainPot;
        _amountWon += aAmount;
        
        if(aMainPot && MainpotWonEvent!=null)
            MainpotWonEvent(aAmount);
        else if(!aMainPot && SidepotWonEvent!=null)
            SidepotWonEvent(aAmount);
    }

    public Score Score
    {
        get { return _score; }
    }

    public void SetOthersFolded()
    {
        _handType = "Others folded";
    }

    /// <summary>
    /// The entry is marked finalized before its data is checked. A folded player gets the label
    /// Folded with no score and an empty final hand.
    /// </summary>
    public void FinalizeEntry(List<Card> aTableCards)
    {
        _isFinalized = true; //finalized means we have score and final hand
        if (_folded)
        {
            _handType = "Folded";
        }
        else
        {
            // With no hole cards the method returns here, raising no events and leaving HandType
            // null.
            if (_handCards == null) return;
            // Board cards not yet dealt stay null in this five-slot array; with an empty board
            // Scoring only compares the two hole cards.
            Card[] cardsontable = new Card[5];
            if (aTableCards.Count > 0) cardsontable[0] = aTableCards[0];
            if (aTableCards.Count > 1) cardsontable[1] = aTableCards[1];
            if (aTableCards.Count > 2) cardsontable[2] = aTableCards[2];
            if (aTableCards.Count > 3) cardsontable[3] = aTableCards[3];
            if (aTableCards.Count > 4) cardsontable[4] = aTableCards[4];

            _score = Scoring.getScore(cardsontable, _handCards.ToArray());
            // FinalHand gets the poker-hand cards followed by the kickers, e.g. a pair of kings
            // and then three kickers.
            if (_score.getPokerHandCards() != null) foreach (Card c in _score.getPokerHandCards()) _finalHand.Add(c);
            if (_score.getKickerCards() != null) foreach (Card c in _score.getKickerCards()) _finalHand.Add(c);

            _handType = _score.getTypeAsString();            
        }
        if (HandValueRevealedEvent != null) HandValueRevealedEvent(_handType);
        if (FinalHandRevealedEvent != null) FinalHandRevealedEvent(_finalHand);
    }

    Player _player;
    List<Card> _handCards;
    List<Card> _finalHand;
    string _handType;
    bool _isSelf;
    bool _isWinner;
    bool _isMainPotWinner;
    int _amountWon;
    Score _score;
    bool _folded;
    bool _isFinalized;
}
