/*
 * Throttles repeated clicks per button ID by storing, in a static dictionary, the real time until
 * which each ID stays locked.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ClickGuard
{
    private static float _minCooldown = 0.5f;
    private static float _maxCooldown = 5f;
    private static Dictionary<ButtonIDs, float> _clickLockTimers = new Dictionary<ButtonIDs, float>();

    public enum ButtonIDs
    {
        All,
        LobbyLocationCard,
        LobbyLocationChooseTable,
        TableBrowserAny,
        GameUILobby,
        GameUIStandUp,
        ClaimGiftsClaimAll,
        LauncherContinue,
    }

    public static bool Check(ButtonIDs aButtonID, float aCooldown = 1.0f)
    {
        // Cooldowns are held between 0.5 and 5 seconds; for example, 10 becomes 5 and an error is
        // logged.
        float cd = Mathf.Clamp(aCooldown, _minCooldown, _maxCooldown);
        if (cd != aCooldown)
            Debug.LogErrorFormat("ClickGuard::Check: {0} is outside of acceptable cooldown range ({1} - {2} seconds)! Locking ButtonID {3} for {4} seconds instead!",
                aCooldown,
                _minCooldown,
                _maxCooldown,
                aButtonID,
                cd);

        if (!_clickLockTimers.ContainsKey(aButtonID))
        {
            // The first check for an ID always passes and starts its lock.
            _clickLockTimers.Add(aButtonID, Time.realtimeSinceStartup + cd);
            return true;
        }

        // Uses realtimeSinceStartup, so time scale does not stretch the lock. A rejected click
        // leaves the stored unlock time unchanged.
        bool clickDetected = Time.realtimeSinceStartup >= _clickLockTimers[aButtonID];
        //If not, the player is still in cooldown; Ignore request
        if (clickDetected)
        {
            _clickLockTimers[aButtonID] = Time.realtimeSinceStartup + cd;
            return true;
        }

        return false;
    }
}
