/*
 * Pairs a path string with its FBData payload, both set by the constructor.
 */
using UnityEngine;


namespace IQ
{
    public class FBMessage
    {
        public string path;
        public FBData data;

        public FBMessage(string aPath, FBData aData)
        {
            path = aPath;
            data = aData;
        }
    }
}
