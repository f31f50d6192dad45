using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The emoticon prefabs, named by their catalogue asset names (e.g. "EmoticonSMILE").
/// </summary>
public class EmoticonList : ScriptableObject
{
    public List<Emoticon> Emoticons = new List<Emoticon>();

    /// <summary>
    /// Null when no emoticon has that asset name.
    /// </summary>
    public Emoticon GetEmoticonByAsset(string aAssetName)
    {
        return Emoticons.Find(emoticon => emoticon.name == aAssetName);
    }

    public Sprite GetThumbnailByAsset(string aAssetName)
    {
        Emoticon emoticon = GetEmoticonByAsset(aAssetName);
        return emoticon == null ? null : emoticon.Thumbnail;
    }
}
