/*
 * Log entry holding the community cards of one hand: flop, turn and river. Each setter stores the
 * value and raises its own change event with it. All collects whichever cards are set in deal
 * order. FinalizeEntry sets a one-way flag that the setters do not check.
 */
using System.Collections.Generic;

public class TableCardsEntry : LogEntry
{
    public TableCardsEntry() : base(LogType.TableCards)
    {
        _flop = null;
        _turn = null;
        _river = null;
        _isFinalized = false;
    }

    public IList<Card> Flop
    {
        get
        {
            return _flop;
        }
        set
        {
            // The event fires on every assignment, including null or an unchanged value.
            _flop = value;
            if (FlopCardsUpdatedEvent != null)
                FlopCardsUpdatedEvent(_flop);
        }
    }

    public Card Turn
    {
        get
        {
            return _turn;
        }
        set
        {
            _turn = value;
            if (TurnCardUpdatedEvent != null)
                TurnCardUpdatedEvent(_turn);
        }
    }

    public Card River
    {
        get
        {
            return _river;
        }
        set
        {
            _river = value;
            if (RiverCardUpdatedEvent != null)
                RiverCardUpdatedEvent(_river);
        }
    }

    public event PokerDelegates.CardsHandler FlopCardsUpdatedEvent;

    public event PokerDelegates.CardHandler TurnCardUpdatedEvent;

    public event PokerDelegates.CardHandler RiverCardUpdatedEvent;

    public List<Card> All
    {
        get
        {
            // A new list is built on each read; a three-card flop plus a turn and no river gives 4
            // cards.
            var cards = new List<Card>();

            if (_flop != null)
                cards.AddRange(_flop);

            if (_turn != null)
                cards.Add(_turn);

            if (_river != null)
                cards.Add(_river);

            return cards;
        }
    }

    public void FinalizeEntry()
    {
        // Nothing here resets the flag, and the card setters keep working after it is set.
        _isFinalized = true;
    }

    public bool IsFinalized
    {
        get { return _isFinalized; }
    }

    private IList<Card> _flop;

    private Card _turn;

    private Card _river;

    private bool _isFinalized;
}
