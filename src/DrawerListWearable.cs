/*
 * Drawer entry for one wearable. Init looks the item up, loads its thumbnail from the Wearables
 * resources folder into the Image field, and locks the entry when the player doesn't own it. A
 * click reaches the drawer only for an owned item while the player is seated.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerListWearable : DrawerListItem
{
    [Header("UI Elements")]
    public Image Image;

    private CanvasGroup _wearableGroup;
    private Button _wearableButton;

    private WearableItem _wearable;
    private bool _wearableIsOwned = true;

    public void WearableClicked()
    {
        if (PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_wearable.id) == false)
        {
            Debug.LogWarningFormat("DrawerListWearable::WearableClicked: Player does not own this wearable; ignoring request for wearable ID {0} ({1})",
                _wearable.id, _wearable.name);
            return;
        }

        if (PokerIQLogic.Instance.GameModel.IsSpectating == true)
        {
            Debug.LogWarningFormat("DrawerListWearable::WearableClicked: Player is not sitting at a table; ignoring request for wearable ID {0} ({1})",
                _wearable.id, _wearable.name);
            return;
        }
        
        if (_drawer != null)
        {
            _drawer.SelectWearable(_itemID);
        }
        else
        {
            Debug.LogErrorFormat("DrawerListWearable::WearableClicked: UI element for wearable ID {0} ({1}) doesn't have reference to GameNavigationUI's Drawer!",
                    _wearable.id, _wearable.name);
        }
    }

    public void LockWearable(bool aLock)
    {
        // An unowned wearable stays locked, so calls here cannot re-enable it.
        if (_wearableIsOwned == false)
        {
            return;
        }

        _wearableButton.interactable = !aLock;
        // Alpha 0.5 marks a locked entry and 1.0 an available one.
        _wearableGroup.alpha = aLock ? 0.5f : 1.0f;
    }    

    public void CheckAvailabilityByOwnership()
    {
        // The flag is reset before the lock is applied, so every call updates the lock state
        // before the current ownership is saved.
        _wearableIsOwned = true;
        // An unowned item is locked here, and the false flag stored next makes later LockWearable
        // calls return early.
        LockWearable(PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_wearable.id) == false);
        _wearableIsOwned = PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_wearable.id);
    }

    public override void Init(int aWearableID, string aWearableAssetname, GameNavigationDrawer aDrawer)
    {
        // Reset so that a flag left false by an earlier Init does not block the new ownership
        // check.
        _wearableIsOwned = true;
        _wearable = PokerIQLogic.Instance.FortuneModel.GetWearableByID(aWearableID);
        _wearableGroup = GetComponent<CanvasGroup>();
        _wearableButton = GetComponent<Button>();

        _itemImage = Image;
        // For an asset name Cap the path is Wearables/Cap/CapThumbnail; the id passed on is the
        // looked-up wearable's id.
        base.Init(_wearable.id, "Wearables/" + aWearableAssetname + "/" + aWearableAssetname + "Thumbnail", aDrawer);

        CheckAvailabilityByOwnership();
    }
}
