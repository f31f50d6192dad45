using System.Collections;
using UnityEngine;

namespace SRDebugger.Internal
{
    public class BugReportScreenshotUtil
    {
		// For other work: Can turn this byte array into a texture2D for displaying on game UI.  Might be handy.
        public static byte[] ScreenshotData;

        /// <summary>
        /// Run this as a coroutine. It holds a single static slot, so each capture replaces the
        /// previous PNG.
        /// </summary>
        public static IEnumerator ScreenshotCaptureCo()
        {
            if (ScreenshotData != null)
            {
                Debug.LogWarning("[SRDebugger] Warning, overriding existing screenshot data.");
            }

            // Yield until end of frame
            yield return new WaitForEndOfFrame();

            // Create temporary texture and take screenshot
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();

            // Encode directly to PNG
            ScreenshotData = tex.EncodeToPNG();
            // Only the PNG bytes are kept. The texture is destroyed so each capture does not leak
            // a full-screen texture.
            Object.Destroy(tex);
        }
    }
}
