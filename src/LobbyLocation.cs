/*
 * Lobby card for one location, locked until the player's hands played reach the hand limit the
 * lobby model gives for that location. Clicking the card starts quick play (player state, chosen
 * location, game scene load), and the choose-table button opens the table browser. Both clicks are
 * filtered by ClickGuard, refused while the location is locked or its unlock dialog is running,
 * and send a first-lobby-action analytics event once. UpdateLockedGraphics compares the current
 * hands count with the count last saved in PlayerPrefs to detect a fresh unlock and show the
 * new-location dialog. UpdateGraphicsAfter later clears the unlock flag and fades out the locked
 * background.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SELRANEX;
using UnityEngine.UI;
using Debug = SELRANEX.Debug;

public class LobbyLocation : MonoBehaviour
{
    [Header("Settings")]
    public Location Location;

    public string VisibleName = string.Empty;

    [Header("UI Elements")]
    public GameObject Lock;
    public GameObject LockedBackgroundContent;
    public CanvasGroup LockedBackgroundContentGroup;
    public GameObject ChooseTable;

    public Text HandsPlayed;

    /// <summary>
    /// The key includes the own user's id but no location, so every location card on the device
    /// shares one saved count per account.
    /// </summary>
    private String LAST_HANDS_PLAYED_KEY
    {
        get
        {
            return "last_hands_played_" + PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id;
        }
    }

    /// <summary>
    /// Read from the lobby model on every access, with no caching.
    /// </summary>
    private int _handsToUnlock
    {
        get
        {
            int myLocationId = (int)Location;
            PlayerLocation pl = PokerIQLogic.Instance.LobbyModel.GetPlayerLocation(myLocationId);
            return pl.handlimit;
        }
    }

    /// <summary>
    /// While true, PlayerCanAccessLocation returns false, blocking clicks during the new-location
    /// dialog until UpdateGraphicsAfterCo clears it.
    /// </summary>
    private bool _unlockAnimationRunning = false;

    /// <summary>
    /// Zero is treated as not loaded yet, so UpdateLockedGraphics reads PlayerPrefs whenever this
    /// is 0, including after a real count of 0.
    /// </summary>
    private int _lastHandsPlayed = 0;

    public void LocationClicked()
    {
        // A false result from ClickGuard for this card's id and 2.0f drops the click.
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.LobbyLocationCard, 2.0f))
            return;

        if (!PlayerCanAccessLocation())
            return;

        PlayerState.RequestState(PlayerState.States.QuickPlay, true);
        PokerIQLogic.Instance.LobbyController.SetPlayerLocation(Location);

        // The flag is cleared after sending, so only the first quick play or table select sends
        // this event; timeInLobby is seconds since lobbyReadyTime, for example 12.5.
        if (LobbyUIController.interestedOfFirstEvent)
        {
            var locationStr = Location.ToString();
            var timeInLobby = (float)(DateTime.UtcNow - LobbyUIController.lobbyReadyTime).TotalSeconds;
            Debug.Log("FirstTimeLobbyUser: Clicked quick play (" + locationStr + ", " + timeInLobby + ")", Debug.cat.Launch);
            var data = new Dictionary<string, object>();
            data.Add("selected_location", locationStr);
            data.Add("seconds_since_entering_lobby", timeInLobby);
            SELRANEXAnalytics.SendEventAll("FirstTimeLobbyUser_QuickPlay", data);
            LobbyUIController.interestedOfFirstEvent = false;
        }

        // Loads the game scene, then calls GotoGame; Location.None is passed as the final
        // argument.
        LoadingUIController.Instance.LoadSceneAndThen(SceneDefinitions.GAME,
            typeof (GameUIController),
            PokerIQLogic.Instance.LobbyController.GotoGame,
            Location.None);
    }

    public void ChooseTableClicked()
    {
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.LobbyLocationChooseTable, 1.0f))
            return;

        if (!PlayerCanAccessLocation())
            return;

        if (LobbyUIController.interestedOfFirstEvent)
        {
            var locationStr = Location.ToString();
            var timeInLobby = (float)(DateTime.UtcNow - LobbyUIController.lobbyReadyTime).TotalSeconds;
            Debug.Log("FirstTimeLobbyUser: Clicked table select (" + locationStr + ", " + timeInLobby + ")", Debug.cat.Launch);
            var data = new Dictionary<string, object>();
            data.Add("selected_location", locationStr);
            data.Add("seconds_since_entering_lobby", timeInLobby);
            SELRANEXAnalytics.SendEventAll("FirstTimeLobbyUser_TableSelect", data);
            LobbyUIController.interestedOfFirstEvent = false;
        }

        // The table browser receives this card's location and visible name.
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.TableBrowser, new TableBrowserParameters(Location, VisibleName));
    }

    public bool PlayerCanAccessLocation()
    {
        var playerHandsPlayed = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id).handsplayed;
        // Example: handsplayed 40 with a limit of 50 gives false; 50 or more gives true unless the
        // unlock animation is running.
        return playerHandsPlayed >= _handsToUnlock && !_unlockAnimationRunning;
    }

    public void UpdateLockedGraphics()
    {
        Debug.LogFormat("Update {0} lock graphics. Can access: {1}", Debug.cat.Lobby, VisibleName, PlayerCanAccessLocation());
        // The saved count is loaded only while the cached value is still 0.
        if (_lastHandsPlayed == 0)
        {
            _lastHandsPlayed = PlayerPrefs.GetInt(LAST_HANDS_PLAYED_KEY, 0);
        }

        // An unlock is detected when the player qualifies now, the previously seen count was below
        // the limit and a saved key exists, so a first run without a key shows no dialog. Example:
        // saved 45, limit 50, now 52 opens the dialog. This branch leaves the lock visuals alone
        // for UpdateGraphicsAfter.
        if (PlayerCanAccessLocation() && _lastHandsPlayed < _handsToUnlock && PlayerPrefs.HasKey(LAST_HANDS_PLAYED_KEY))
        {
            Debug.LogFormat("New location {0} unlocked.", Debug.cat.Lobby, VisibleName);
            SELRANEXAnalytics.SendEventAll("NewLocationUnlocked", new Dictionary<string, object>() { { "location", VisibleName } });

            NewLocationParameters parameters = new NewLocationParameters();
            parameters.Location = this;
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.NewLocation, parameters);
            _unlockAnimationRunning = true;
        }
        else
        {
            // Each call re-evaluates access; during an unlock animation all three report the
            // location as locked.
            Lock.SetActive(!PlayerCanAccessLocation());
            LockedBackgroundContent.SetActive(!PlayerCanAccessLocation());
            ChooseTable.SetActive(PlayerCanAccessLocation());
        }

        var playerHandsPlayed = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id).handsplayed;
        // Hands played can exceed the limit, giving text such as "52 / 50".
        HandsPlayed.text = playerHandsPlayed + " / " + _handsToUnlock;

        // Later calls in this session compare against this count instead of the saved one.
        _lastHandsPlayed = playerHandsPlayed;
        // Only the London card writes the shared key, so every card compares against the count
        // London last saved.
        if (Location == Location.London)
        {
            PlayerPrefs.SetInt(LAST_HANDS_PLAYED_KEY, _lastHandsPlayed);
            PlayerPrefs.Save();
        }
    }

    public void UpdateGraphicsAfter(float seconds)
    {
        Loom.Current.StartCoroutine(UpdateGraphicsAfterCo(seconds));
    }

    IEnumerator UpdateGraphicsAfterCo(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // The flag is cleared before the fade, so PlayerCanAccessLocation reports true in the
        // completion callback.
        _unlockAnimationRunning = false;
        // Tweens the locked background's alpha from 1 to 0 over 0.5 seconds, then hides it and
        // shows the choose-table button; the Lock object is not changed here.
        LeanTween.value(LockedBackgroundContentGroup.gameObject, FadeLockedBackgroundContent, 1, 0, 0.5f).setEase(LeanTweenType.easeOutQuart).setOnComplete(() =>
        {
            LockedBackgroundContent.SetActive(!PlayerCanAccessLocation());
            ChooseTable.SetActive(PlayerCanAccessLocation());
        });
    }

    void FadeLockedBackgroundContent(float aAlpha)
    {
        LockedBackgroundContentGroup.alpha = aAlpha;
    }
}
