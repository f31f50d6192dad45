/*
 * Defines the categories of shared content. ParentTypeFor folds the city, country and world
 * leaderboards into LEADERBOARDS, and friends and players at the table into NEARBY.
 */
using UnityEngine;

public class SharedContent : MonoBehaviour
{
    public enum Types
    {
        NONE,
        ONAIR,
        FRIENDS,
        PLAYERSATTABLE,
        LEADERBOARDS,
        CITYLEADERBOARD,
        COUNTRYLEADERBOARD,
        WORLDLEADERBOARD,
        NOTUSED,
        NEARBY,
    }
    
    public static Types ParentTypeFor(Types aType)
    {
        if (aType == Types.CITYLEADERBOARD || aType == Types.COUNTRYLEADERBOARD || aType == Types.WORLDLEADERBOARD)
            return Types.LEADERBOARDS;
        
        if (aType == Types.FRIENDS || aType == Types.PLAYERSATTABLE)
            return Types.NEARBY;
        
        // Every other value, including NONE and the parent types themselves, maps to itself.
        return aType;
    }
}
