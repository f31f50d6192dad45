/*
 * Shows one emoticon at a time. ShowEmoticon resolves the id through FortuneModel to an asset
 * name, then to a prefab in Emoticons, clones it under this transform and schedules HideEmoticon
 * after ShowTime.
 */
using UnityEngine;

/// <summary>
/// Shows a seat's chat emoticon above its avatar for ShowTime seconds; a new one replaces the
/// one showing.
/// </summary>
public class PlayerAvatarEmoticonView : MonoBehaviour
{
    public EmoticonList Emoticons;
    public float ShowTime = 3f;

    private GameObject _emoticonObject;

    public void ShowEmoticon(int aEmoticonID)
    {
        EmoticonItem emoticonItem = PokerIQLogic.Instance.FortuneModel.GetEmoticonByID(aEmoticonID);
        // An unknown id or asset leaves any emoticon already showing in place.
        Emoticon emoticon = emoticonItem == null ? null : Emoticons.GetEmoticonByAsset(emoticonItem.assetname);
        if (emoticon == null)
        {
            SELRANEX.Debug.LogWarningFormat("PlayerAvatarEmoticonView::ShowEmoticon: No emoticon for id {0}", SELRANEX.Debug.cat.UI, aEmoticonID);
            return;
        }

        // This also cancels the scheduled hide, so the new emoticon gets its full ShowTime.
        HideEmoticon();
        _emoticonObject = (GameObject)Instantiate(emoticon.gameObject);
        _emoticonObject.transform.SetParent(transform, false);
        Invoke("HideEmoticon", ShowTime);
    }

    public void HideEmoticon()
    {
        CancelInvoke("HideEmoticon");
        if (_emoticonObject != null)
        {
            Destroy(_emoticonObject);
            _emoticonObject = null;
        }
    }
}
