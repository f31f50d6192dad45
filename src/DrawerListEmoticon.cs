/*
 * Drawer entry for one emoticon. Init looks the emoticon up, sets its sprite through the base
 * class and locks the entry when the player doesn't own it. A click goes to the drawer whenever
 * one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerListEmoticon : DrawerListItem
{
    private CanvasGroup _emoticonGroup;
    private Button _emoticonButton;

    private EmoticonItem _emoticon;
    private bool _emoticonIsOwned = true;

    public void EmoticonClicked()
    {
        if (_drawer != null)
        {
            _drawer.SelectEmoticon(_itemID);
        }
    }

    public void LockEmoticon(bool aLock)
    {
        // An unowned emoticon stays locked whatever aLock asks for.
        if (_emoticonIsOwned == false)
        {
            return;
        }

        _emoticonButton.interactable = !aLock;
        _emoticonGroup.alpha = aLock ? 0.5f : 1.0f;
    }

    public void CheckAvailabilityByOwnership()
    {
        // The flag is reset before the lock is applied, so every call updates the lock state
        // before the current ownership is saved.
        _emoticonIsOwned = true;
        LockEmoticon(PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_emoticon.id) == false);
        _emoticonIsOwned = PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_emoticon.id);
    }

    public override void Init(int aEmoticonID, Sprite aSprite, GameNavigationDrawer aDrawer)
    {
        _emoticonIsOwned = true;
        _emoticon = PokerIQLogic.Instance.FortuneModel.GetEmoticonByID(aEmoticonID);
        _emoticonGroup = GetComponent<CanvasGroup>();
        _emoticonButton = GetComponent<Button>();

        // _itemImage is not set here, so the base class uses the Image on this GameObject.
        base.Init(aEmoticonID, aSprite, aDrawer);
        CheckAvailabilityByOwnership();
    }
}
