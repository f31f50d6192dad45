/*
 * Looks up the ribbon sprite by wealth level index, giving null outside the list.
 */
using UnityEngine;

public class WealthStatusRibbonList : WealthStatusSpriteList
{
    public Sprite GetRibbonByIndex(int aWealthIndex)
    {
        return GetSpriteByIndex(aWealthIndex);
    }
}
