// Stand-in for the SRDebugger in-game console (SRDebug): prints its settings; while its trigger is enabled, typed calls choose its options.
using System;

public static class SRDebug
{
    public static SRDebugger.Services.IDebugService Instance { get; private set; }

    public static void Init()
    {
        Console.WriteLine("[SRDebug] init");
        Instance = new SRDebugger.Services.DebugService();
    }
}

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        bool IsTriggerEnabled { get; set; }
    }

    internal class DebugService : IDebugService
    {
        private bool _isTriggerEnabled;

        public bool IsTriggerEnabled
        {
            get { return _isTriggerEnabled; }
            set
            {
                _isTriggerEnabled = value;
                Console.WriteLine("[SRDebug] trigger enabled " + value);
                // The console lists the options of SROptions.Current (SRDebugger's class, which the game's options extend).
                if (value) UnityEngine.UnityHost.Shown["SROptions"] = Type.GetType("SROptions, Game")?.GetProperty("Current")?.GetValue(null);
                else UnityEngine.UnityHost.Shown.Remove("SROptions");
            }
        }
    }
}
