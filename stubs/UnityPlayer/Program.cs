// Stand-in for the Unity player: the scene table, the first scene, and frames at Application.targetFrameRate until Quit or end of input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// The scenes the player knows: scene name -> its objects ("Class@Name" names one, "Class#Tag" tags one, "Class Field=Value" sets its
    /// values, "Class+Image" gives its object that engine component too; the other objects stand under a scene's Canvas), "Class.Field*N"
    /// (N blank placeholders in that array or list) and "Class.Field=Name,..." (placeholders so named, in a string list those strings; in a
    /// plain GameObject field, the prefab carrying the script of that name); the objects the prefabs hold beside their own script, and that
    /// script where the prefab is not named after it.
    public static void AddScenes()
    {
        System.Reflection.Assembly.Load("Game");
        UnityHost.Scenes["Bootstrap"] = new[] { "Bootstrap", "LifetimeObject" };
        UnityHost.Scenes["MasterUI"] = new[] { "MasterUIController", "PokerAnalyticsListener" };
        UnityHost.Scenes["Launcher"] = new[] { "Launcher", "LauncherDialogs", "Camera#UICamera" };
        UnityHost.Scenes["Sounds"] = new[] { "SoundManager", "AudioBank" };
        UnityHost.Scenes["LobbyUI"] = new[] { "LobbyUIController", "Canvas@LobbyCanvas", "LobbyLocation Location=LasVegas", "LobbyLocation Location=Macau", "LobbyLocation Location=MonteCarlo",
            "LobbyLocation Location=London", "LobbyLocation Location=Oz", "LobbyLocation Location=NewYork" };
        UnityHost.Scenes["SharedUI"] = new[] { "SharedUIController@SharedUI", "AutoShowRules", "HeaderNaviButton@HeaderNaviOnAir ContentType=ONAIR",
            "HeaderNaviButton@HeaderNaviFriends ContentType=FRIENDS ContentAliases=PLAYERSATTABLE",
            "HeaderNaviButton@HeaderNaviLeaderboards ContentType=LEADERBOARDS ContentAliases=CITYLEADERBOARD,COUNTRYLEADERBOARD,WORLDLEADERBOARD",
            "HeaderStore", "HeaderSoundsOnOff", "HeaderChatOnOff", "DailyChallengeNotification",
            "SocialMenuButton", "SidebarBuddyInvitations", "FriendRequestNotification.PrefixMessages=New Friend Request From",
            "FriendRequestNotification.SuffixMessages=Awaits Approval", "SidebarMiniPlayerProfile.Cards*5",
            "CardSpriteReference.Diamonds*13", "CardSpriteReference.Clubs*13", "CardSpriteReference.Hearts*13", "CardSpriteReference.Spades*13",
            "SidebarBackgroundClickLayer+Image", "OnAirMessageIndicator", "GiftIndicator FreeProductType=FreeChips" };
        UnityHost.Scenes["DialogUI"] = new[] { "DialogUIController" };
        UnityHost.Scenes["GameUI"] = new[] { "GameUIController", "Canvas@GameCanvas", "Camera#MainCamera", "ControlButtonsView", "PokerDebugCommandsController",
            "GameNavigationDrawerButton Category=EMOTICON", "GameNavigationDrawerButton Category=CONSUMABLE", "GameNavigationDrawerButton Category=WEARABLE",
            "GameNavigationDrawer.EmoticonPrefab=DrawerListEmoticon", "GameNavigationDrawer.EmoticonCategoryPrefab=DrawerListEmoticonCategory",
            "GameNavigationDrawer.ConsumablePrefab=DrawerListConsumable", "GameNavigationDrawer.WearablePrefab=DrawerListWearable",
            "GameNavigationDrawer.EmoticonCategoryIcons*2", "EmoticonList.Emoticons=smile",
            "GameUIController.UserAvatarViews*9", "GameUIController.Player3DAvatarViews*9", "PhysicalChipStackGroupView.PhysicalChipStackViews*9",
            "DealCardsPlayerView.PlayerCards*9", "DealerAndBlindChipsGroupView.DealerAndBlindChipsViews*9", "DealCardsTableView.TableCardTransforms*5",
            "FlyingChipsGroupView.PlayerBetStackFlyingChipsViews*9", "FlyingChipsGroupView.PlayerChipStackFlyingChipsViews*9", "FlyingChipsGroupView.SidePotFlyingChipsViews*9",
            "PlayerCardsView.tableCards*2", "CardSpriteReference.Diamonds*13", "CardSpriteReference.Clubs*13", "CardSpriteReference.Hearts*13", "CardSpriteReference.Spades*13" };
        UnityHost.Scenes["FortuneBrowserUI"] = new[] { "FortuneBrowserUIController" };
        UnityHost.Scenes["IQExample"] = new[] { "IQExample" };
        UnityHost.Prefabs["ShopDialog"] = new[] { "ShopProductFree FreeProductType=FreeChips", "ShopDialog.ProductSlots*6" };
        UnityHost.Prefabs["WealthStatusInfoDialog"] = new[] { "WealthStatusInfoDialog.Tabs*9" };
        UnityHost.Prefabs["FortuneViewer"] = new[] { "FortuneViewer.FortuneBooths*4" };
        UnityHost.PrefabScripts["ConfirmQuitGameDialog"] = "ConfirmQuitGame";
    }

    static int Main(string[] args)
    {
        Console.WriteLine("UnityPlayer: stands in for the Unity player (scenes from a table, scripts run frame by frame).");
        AddScenes();

        var lines = new ConcurrentQueue<string>();
        bool eof = false;
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l); eof = true; }) { IsBackground = true }.Start();

        UnityHost.Start(args.Length > 0 ? args[0] : "Bootstrap");
        var clock = Stopwatch.StartNew();
        double next = 0, waitUntil = 0;
        while (!UnityHost.IsQuit)
        {
            while (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryDequeue(out var line))
            {
                // The first word may hold a chosen object with spaces in its name: "Class[name].Method args".
                var call = System.Text.RegularExpressions.Regex.Match(line.Trim(), @"^([^\s\[]+(?:\[[^\]]*\])?\S*)\s*(.*)$");
                if (!call.Success) continue;
                var parts = new[] { call.Groups[1].Value }.Concat(call.Groups[2].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
                if (parts[0] == "wait" && parts.Length == 2) { waitUntil = clock.Elapsed.TotalSeconds + double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); break; }
                if (parts.Length == 1 && Enum.TryParse<KeyCode>(parts[0], out var key)) { UnityHost.PressKey(key); continue; }
                try { UnityHost.Call(parts[0], parts[1..]); }
                catch (Exception e) { Console.WriteLine($"UnityPlayer: {parts[0]}: {e.Message}"); }
            }
            if (eof && lines.IsEmpty && clock.Elapsed.TotalSeconds >= waitUntil) break;
            UnityHost.RunFrame();
            next += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            var sleep = next - clock.Elapsed.TotalSeconds;
            if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
        }
        UnityHost.Quit();
        Console.WriteLine("UnityPlayer: stopped.");
        return 0;
    }
}
