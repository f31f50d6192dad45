/*
 * Holds an emoticon's Thumbnail sprite and exposes a public AnimationDone method.
 */
using UnityEngine;

public class Emoticon : MonoBehaviour
{
    public Sprite Thumbnail;

    public void AnimationDone()
    {

    }
}
