/*
 * Keeps MasterAudio's master volume in step with PokerConfig's sounds setting: Start records the
 * current volume, subscribes to config changes, then mutes to 0 or restores the recorded level,
 * and each later SOUNDS change makes the same choice.
 */
using DarkTonic.MasterAudio;
using SELRANEX;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private float _originalVolume;

    public void Start()
    {
        SELRANEX.Debug.Log("Instantiating SoundManager");
        // Read before any muting, so unmuting returns to the level present at Start; if that level
        // was 0, unmuting stays silent.
        _originalVolume = DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel;
        PokerConfig.ConfigChanged += ConfigChanged;
        if (PokerConfig.GetSounds())
        {
            UnmuteEverything();
        }
        else
        {
            MuteEverything();
        }
    }

    private void ConfigChanged(PokerConfig.Keys aKey)
    {
        if (aKey == PokerConfig.Keys.SOUNDS)
        {
            if (PokerConfig.GetSounds())
            {
                UnmuteEverything();
            }
            else
            {
                MuteEverything();
            }
        }
    }

    private void MuteEverything()
    {
        SELRANEX.Debug.Log("Muting sounds");
        DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = 0;
    }

    private void UnmuteEverything()
    {
        SELRANEX.Debug.Log("Unmuting sounds");
        DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = _originalVolume;
    }
}
