/*
 * Caches per-user stats keyed by user ID and notifies listeners each time an entry is stored.
 * Looking up a user that was never stored yields the default value instead of throwing.
 */
using System.Collections.Generic;

public class BuddyModel
{
    public delegate void AnyUserChangedDelegate(int aUserID);
    
    IDictionary<int, AServAnyUserStatsResponse.Stats> _anyUserStats;

    public event PokerDelegates.VoidHandler BuddiesUpdatedEvent;
    public event PokerDelegates.VoidHandler BuddyRequestsUpdatedEvent;
    public event AnyUserChangedDelegate AnyUserChangedEvent;

    public BuddyModel()
    {
        _anyUserStats = new Dictionary<int, AServAnyUserStatsResponse.Stats>();
    }

    /// <summary>
    /// Overwrites any earlier stats for the same ID, then raises AnyUserChangedEvent with that ID
    /// if a handler is attached.
    /// </summary>
    public void SetAnyUserStats(int aUserID, AServAnyUserStatsResponse.Stats aStats)
    {
        _anyUserStats[aUserID] = aStats;
        if (AnyUserChangedEvent != null) AnyUserChangedEvent(aUserID);
    }

    public AServAnyUserStatsResponse.Stats GetAnyUserStats(int aUserID)
    {
        AServAnyUserStatsResponse.Stats result;
        _anyUserStats.TryGetValue(aUserID, out result);
        
        return result;
    }
}
