/*
 * Collects the log for one round: a title, the table cards and one PlayerEntry per player. Entries
 * are kept in a list for order and in a dictionary for lookup by Player. Players are added as the
 * round starts, and FinalizeEntry scores every player against the final board and sorts the list
 * best hand first.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoundLogEntries
{
    public RoundLogEntries(string aTitle, string aSubtitle = null)
    {
        _players = new List<PlayerEntry>();
        _playerDict = new Dictionary<Player, PlayerEntry>();
        _title = aTitle;
        _subtitle = aSubtitle;
        _tableCards = new TableCardsEntry();
        _foldCount = 0;
    }

    /// <summary>
    /// Both collections must stay in step, which is why AddPlayer and RemovePlayer update them
    /// together.
    /// </summary>
    List<PlayerEntry> _players;
    Dictionary<Player, PlayerEntry> _playerDict;
    string _title;
    string _subtitle;
    TableCardsEntry _tableCards;
    int _foldCount;

    public event PokerDelegates.PlayerEntryHandler PlayerAddedEvent;
    public event PokerDelegates.PlayerEntryHandler PlayerRemovedEvent;

    /// <summary>
    /// Uses the counter bumped by fold events; e.g. four players with three folds gives true.
    /// </summary>
    public bool AllButOneFolded
    {
        get { return _foldCount == (_players.Count - 1); }
    }

    public string Title
    {
        get { return _title; }
    }

    public string Subtitle
    {
        get { return _subtitle; }
    }

    /// <summary>
    /// Table cards are finalized before the players so each PlayerEntry scores against that board.
    /// The others-folded label is set by recounting folded entries rather than by reading the fold
    /// counter, and only when an own entry exists. The sort puts higher scores first and entries
    /// without a score last.
    /// </summary>
    public void FinalizeEntry()
    {
        _tableCards.FinalizeEntry();
        foreach (PlayerEntry player in _players)
            player.FinalizeEntry(_tableCards.All);

        PlayerEntry own = EntryForOwnPlayer();
        int folds = 0;
        foreach (PlayerEntry player in _players)
        {
            if (player != own && player.HasFolded) folds++;
        }

        if (folds == _players.Count - 1 && own != null)
            own.SetOthersFolded();
        
        _players.Sort(delegate(PlayerEntry x, PlayerEntry y) { 
             if (x.Score == null && y.Score == null) return 0;
             else if (x.Score == null) return 1;
             else if (y.Score == null) return -1;
             else 
             {
                 if (x.Score.getScore() < y.Score.getScore()) return 1;
                 else if (x.Score.getScore() > y.Score.getScore()) return -1;
                 return 0;
             }
          });
    }

    /// <summary>
    /// Dictionary.Add throws when the same Player is already present.
    /// </summary>
    public void AddPlayer(Player aPlayer, bool aIsSelf)
    {
        Debug.Log(string.Format("Added {0} to {1}", aPlayer.name, _title));
        PlayerEntry newEntry = new PlayerEntry(aPlayer, aIsSelf);
        _players.Add(newEntry);
        _playerDict.Add(newEntry.Player, newEntry);
        if (PlayerAddedEvent != null) PlayerAddedEvent(newEntry);
    }

    public void RemovePlayer(Player aPlayer)
    {
        PlayerEntry entry = _playerDict[aPlayer];
        _players.Remove(entry);
        _playerDict.Remove(aPlayer);
        if (PlayerRemovedEvent != null) PlayerRemovedEvent(entry);
    }

    public TableCardsEntry TableCards
    {
        get { return _tableCards; }
    }

    public IList<PlayerEntry> Players
    {
        get { return _players; }
    }

    public PlayerEntry EntryForPlayer(Player aPlayer)
    {
        if (_playerDict.ContainsKey(aPlayer)) 
            return _playerDict[aPlayer];
        else
            return null;
    }

    /// <summary>
    /// Reads the own player from the global game model rather than from the entries' IsSelf flags,
    /// and returns null when no own player is set.
    /// </summary>
    public PlayerEntry EntryForOwnPlayer() 
    {
        Player player = PokerIQLogic.Instance.GameModel.OwnPlayer;
        if (player == null) return null;
        return EntryForPlayer(player);
    }

    public void IncreaseFoldCount()
    {
        _foldCount++;
    }
}
