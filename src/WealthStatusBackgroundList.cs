/*
 * Looks up the background sprite by wealth level index, giving null outside the list.
 */
using UnityEngine;

public class WealthStatusBackgroundList : WealthStatusSpriteList
{
    public Sprite GetBackgroundByIndex(int aWealthIndex)
    {
        return GetSpriteByIndex(aWealthIndex);
    }
}
