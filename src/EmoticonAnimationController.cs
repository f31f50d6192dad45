/*
 * Holds an EmoticonList reference and exposes public ShowEmoticon and HideEmoticon methods.
 */
using UnityEngine;

public class EmoticonAnimationController : MonoBehaviour
{
    public EmoticonList Emoticons;

    public void ShowEmoticon()
    {

    }
    public void HideEmoticon()
    {

    }
}
