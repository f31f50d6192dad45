/*
 * Looks up the frame content sprite by wealth level index, giving null outside the list.
 */
using UnityEngine;

public class WealthStatusFrameContentList : WealthStatusSpriteList
{
    public Sprite GetFrameContentByIndex(int aWealthIndex)
    {
        return GetSpriteByIndex(aWealthIndex);
    }
}
