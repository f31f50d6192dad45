// Stand-in for the Unity player: the scene table, the first scene, and frames at Application.targetFrameRate until Quit or end of input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// The scenes the player knows: scene name -> its root scripts ("Class#Tag" tags the root).
    public static void AddScenes()
    {
        System.Reflection.Assembly.Load("Game");
        UnityHost.Scenes["Bootstrap"] = new[] { "Bootstrap", "LifetimeObject" };
        UnityHost.Scenes["MasterUI"] = new[] { "MasterUIController", "PokerAnalyticsListener" };
        UnityHost.Scenes["Launcher"] = new[] { "Launcher", "LauncherDialogs", "Camera#UICamera" };
        UnityHost.Scenes["Sounds"] = new[] { "SoundManager", "AudioBank" };
        UnityHost.Scenes["LobbyUI"] = new[] { "LobbyUIController" };
        UnityHost.Scenes["SharedUI"] = new[] { "SharedUIController" };
        UnityHost.Scenes["DialogUI"] = new[] { "DialogUIController" };
        UnityHost.Scenes["GameUI"] = new[] { "GameUIController", "Camera#MainCamera" };
        UnityHost.Scenes["FortuneBrowserUI"] = new[] { "FortuneBrowserUIController" };
        UnityHost.Scenes["IQExample"] = new[] { "IQExample" };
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
                var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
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
