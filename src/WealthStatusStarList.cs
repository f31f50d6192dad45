/*
 * Looks up the star sprite by wealth level index, giving null outside the list.
 */
using UnityEngine;

public class WealthStatusStarList : WealthStatusSpriteList
{
    public Sprite GetStarByIndex(int aWealthIndex)
    {
        return GetSpriteByIndex(aWealthIndex);
    }
}
