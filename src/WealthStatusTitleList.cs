/*
 * Looks up the title sprite by wealth level index, giving null outside the list.
 */
using UnityEngine;

public class WealthStatusTitleList : WealthStatusSpriteList
{
    public Sprite GetTitleByIndex(int aWealthIndex)
    {
        return GetSpriteByIndex(aWealthIndex);
    }
}
