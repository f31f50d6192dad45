using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frames by Wealth-Status-Level, and inside a level by star index. A level or star the asset
/// does not hold gives null.
/// </summary>
public class WealthStatusFrameList : ScriptableObject
{
    [Serializable]
    public class StarFrames
    {
        public List<Sprite> Frames = new List<Sprite>();
    }

    public List<StarFrames> Levels = new List<StarFrames>();

    public Sprite GetFrameByIndex(int aWealthIndex, int aStarIndex)
    {
        if (aWealthIndex < 0 || aWealthIndex >= Levels.Count)
        {
            return null;
        }

        List<Sprite> frames = Levels[aWealthIndex].Frames;
        if (aStarIndex < 0 || aStarIndex >= frames.Count)
        {
            return null;
        }
        return frames[aStarIndex];
    }
}
