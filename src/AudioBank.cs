/*
 * Keeps the MasterAudio sound group names for game events as inspector-set strings and exposes the
 * most recently awakened instance through a static accessor. Callers read a field directly or ask
 * GetChipsFlySound to map a chip count onto one of four chip sound names. Instance is assigned
 * only in Awake, so it is null until an AudioBank has awakened.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Audio bank. Holds strings of all the sound names as they appear in MasterAudio
/// </summary>
public class AudioBank : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if more than one AudioBank awakens, the last one replaces the earlier
    /// reference.
    /// </summary>
    static AudioBank                    _instance;

    /// <summary>
    /// Each SoundGroup-marked field holds a MasterAudio sound group name set in the inspector; the
    /// code only reads these strings.
    /// </summary>
    [SoundGroup]
    public string                       CardsDeal;
    [SoundGroup]
    public string                       CardsFlip;
    [SoundGroup]
    public string                       CardsShuffle;

    [SoundGroup]
    public string                       ChipsSmall;
    [SoundGroup]
    public string                       ChipsMedium;
    [SoundGroup]
    public string                       ChipsLarge;
    [SoundGroup]
    public string                       ChipsXLarge;

    [SoundGroup]
    public string						Call;
    [SoundGroup]
    public string						Check;
    [SoundGroup]
    public string						Fold;
    [SoundGroup]
    public string						Raise;

    [SoundGroup]
    public string                       WinSmall;
    [SoundGroup]
    public string                       WinMedium;
    [SoundGroup]
    public string                       WinLarge;

    [SoundGroup]   
    public string                       FortuneSpawn;
    [SoundGroup]   
    public string                       NextPlayer;
    [SoundGroup]
    public string                       Select;
    [SoundGroup]
    public string                       SideBarIn;
    [SoundGroup]
    public string                       SideBarOut;

    [SoundGroup]   
    public string                       AllIn;
    [SoundGroup]   
    public string                       YourTurn;
    [SoundGroup]
    public string                       RoundStart;
    [SoundGroup]
    public string                       RoundEnd;

    [SoundGroup]   
    public string                       SitDown;
    [SoundGroup]   
    public string                       StandUp;

    [SoundGroup]   
    public string                       TimeRunningOut;


    /// <summary>
    /// Returns null before any AudioBank has run Awake.
    /// </summary>
    public static AudioBank Instance
    {
        get { return _instance; }
    }


    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Gets the chips fly sound.
    /// </summary>
    /// <returns>The chips fly sound.</returns>
    /// <param name="aChipCount">A chip count.</param>
    public string GetChipsFlySound(long aChipCount) 
    {
        // Thresholds are tested from highest down, so each count falls in exactly one band: 50
        // gives ChipsSmall, 100 to 999 ChipsMedium, 1000 to 99999 ChipsLarge, 100000 and above
        // ChipsXLarge; zero and negative counts stay ChipsSmall.
        string lResult = ChipsSmall;

        if(aChipCount >= 100000) {
            lResult = ChipsXLarge;
        }
        else if(aChipCount >= 1000) {
            lResult = ChipsLarge;
        }
        else if(aChipCount >= 100) {
            lResult = ChipsMedium;
        }

        return lResult;
    }
}
