// Stand-in for the SRDebugger in-game console (SRDebug): prints its settings; there is no console to show.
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
            }
        }
    }
}
