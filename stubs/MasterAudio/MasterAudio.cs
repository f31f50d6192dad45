// Stand-in for DarkTonic's MasterAudio: prints the sounds it is asked to play or stop; the master volume holds its value.
using System;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        private static float _masterVolumeLevel = 1f;

        public static float MasterVolumeLevel
        {
            get { return _masterVolumeLevel; }
            set
            {
                _masterVolumeLevel = value;
                Console.WriteLine("[MasterAudio] master volume " + value);
            }
        }

        public static bool PlaySoundAndForget(string sType)
        {
            Console.WriteLine("[MasterAudio] play " + sType);
            return true;
        }

        public static void StopAllOfSound(string sType)
        {
            Console.WriteLine("[MasterAudio] stop " + sType);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute
    {
    }
}
