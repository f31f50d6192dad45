using System;
using UnityEngine;

/// <summary>
/// Player settings kept in PlayerPrefs. Each change is saved at once and raises ConfigChanged
/// with its key.
/// </summary>
public static class PokerConfig
{
    /// <summary>
    /// SOUNDS is another name of SoundsEnabled: both mean the one sound flag.
    /// </summary>
    public enum Keys
    {
        SoundsEnabled,
        SOUNDS = SoundsEnabled,
        ChatEnabled,
        DebugEnabled
    }

    private const string SOUNDS_PREF = "SoundsEnabled";
    private const string CHAT_PREF = "ChatEnabled";
    private const string DEBUG_PREF = "DebugEnabled";

    public static event Action<Keys> ConfigChanged;

    public static bool GetSounds()
    {
        return GetFlag(SOUNDS_PREF, true);
    }

    public static void SetSounds(bool aEnabled)
    {
        SetFlag(Keys.SoundsEnabled, SOUNDS_PREF, aEnabled);
    }

    public static bool GetChat()
    {
        return GetFlag(CHAT_PREF, true);
    }

    public static void SetChat(bool aEnabled)
    {
        SetFlag(Keys.ChatEnabled, CHAT_PREF, aEnabled);
    }

    /// <summary>
    /// Until set, follows the logger's own default.
    /// </summary>
    public static bool GetDebug()
    {
        return GetFlag(DEBUG_PREF, SELRANEX.Debug.Active);
    }

    public static void SetDebug(bool aEnabled)
    {
        SetFlag(Keys.DebugEnabled, DEBUG_PREF, aEnabled);
    }

    private static bool GetFlag(string aPrefsKey, bool aDefault)
    {
        return PlayerPrefs.GetInt(aPrefsKey, aDefault ? 1 : 0) > 0;
    }

    private static void SetFlag(Keys aKey, string aPrefsKey, bool aEnabled)
    {
        SELRANEX.Debug.LogFormat("PokerConfig: {0} = {1}", SELRANEX.Debug.cat.General, aPrefsKey, aEnabled);
        PlayerPrefs.SetInt(aPrefsKey, aEnabled ? 1 : 0);
        PlayerPrefs.Save();

        if (ConfigChanged != null) ConfigChanged(aKey);
    }
}
