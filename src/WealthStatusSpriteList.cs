using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites of one wealth-status element, one per Wealth-Status-Level. The asset must fill the
/// list in level order; a level the list does not hold gives null.
/// </summary>
public class WealthStatusSpriteList : ScriptableObject
{
    public List<Sprite> Sprites = new List<Sprite>();

    protected Sprite GetSpriteByIndex(int aWealthIndex)
    {
        if (aWealthIndex < 0 || aWealthIndex >= Sprites.Count)
        {
            return null;
        }
        return Sprites[aWealthIndex];
    }
}
