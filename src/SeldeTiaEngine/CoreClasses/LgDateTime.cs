namespace SeldeTiaEngine.CoreClasses
{
    public static class LgDateTime
    {
        /// <summary>
        /// Seconds as hours, minutes and seconds, e.g. 3725 gives "01:02:05".
        /// </summary>
        public static string SecondsToHms(int aSeconds)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", aSeconds / 3600, aSeconds / 60 % 60, aSeconds % 60);
        }
    }
}
