// Stand-in for SRF, SRDebugger's helper library: the string and Transform extensions the game calls.
using System.Collections.Generic;
using UnityEngine;

namespace SRF
{
    public static class SRFStringExtensions
    {
        public static string Fmt(this string formatString, params object[] args)
        {
            return string.Format(formatString, args);
        }
    }

    public static class SRFTransformExtensions
    {
        public static IEnumerable<Transform> GetChildren(this Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
                yield return t.GetChild(i);
        }
    }
}
