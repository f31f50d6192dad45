/*
 * Resolves a country code to a flag sprite, using an asset loaded from Resources on first use and
 * indexed by lowercased sprite name.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagSpriteReference : ScriptableObject
{
    // ReSharper disable once InconsistentNaming
    private const string DEFAULT_FLAG = "00";
    // ReSharper disable once InconsistentNaming
    private const string FLAG_SPRITE_REFERENCE = "Flags/FlagSpriteReference";
    private static FlagSpriteReference _flagSpriteReference;
    private IDictionary<string, Sprite> FlagsDictionary;
    public List<Sprite> Flags = new List<Sprite>();

    public static Sprite GetSprite(string aCountryCode)
    {
        // Matching ignores case because both the codes and the sprite names are lowercased. Codes
        // without a sprite get the DEFAULT_FLAG sprite, which must exist in Flags.
        string lowerCaseCode = aCountryCode.ToLower();
        if (_flagSpriteReference == null)
        {
            _flagSpriteReference = Resources.Load<FlagSpriteReference>(FLAG_SPRITE_REFERENCE);
            _flagSpriteReference.Init();
        }
        if (_flagSpriteReference.FlagsDictionary.ContainsKey(lowerCaseCode))
        {
            return _flagSpriteReference.FlagsDictionary[lowerCaseCode];
        }
        return _flagSpriteReference.FlagsDictionary[DEFAULT_FLAG];
    }


    private void Init()
    {
        FlagsDictionary = new Dictionary<string, Sprite>(_flagSpriteReference.Flags.Count);
        foreach (Sprite sprite in Flags)
        {
            // Indexer assignment means a later sprite with the same lowercased name replaces an
            // earlier one.
            FlagsDictionary[sprite.name.ToLower()] = sprite;
        }
    }
}
