/*
 * Drawer entry for one consumable. Init looks the item up, loads its thumbnail and fills in name
 * and chip price, then locks the entry when the player doesn't own it or can't pay. A click
 * reaches the drawer only for an owned item while the player is seated. The two flags record why
 * an entry is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerListConsumable : DrawerListItem
{
    [Header("UI Elements")]
    public Image Image;
    public Text NameField;
    public Text PriceField;
    private CanvasGroup _consumableGroup;
    private Button _consumableButton;

    private ConsumableItem _consumable;
    private bool _consumableIsOwned = true;
    private bool _consumableIsAfforded = true;

    public void ConsumableClicked()
    {
        if (PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_consumable.id) == false)
        {
            Debug.LogWarningFormat("DrawerListConsumable::ConsumableClicked: Player does not own this consumable; ignoring request for consumable ID {0} ({1})",
                _consumable.id, _consumable.name);
            return;
        }

        if (PokerIQLogic.Instance.GameModel.IsSpectating == true)
        {
            Debug.LogWarningFormat("DrawerListConsumable::ConsumableClicked: Player is not sitting at a table; ignoring request for consumable ID {0} ({1})",
                _consumable.id, _consumable.name);
            return;
        }

        if (_drawer != null)
        {
            _drawer.SelectConsumable(_itemID);
        }
        else
        {
            Debug.LogErrorFormat(
                    "DrawerListConsumable::ConsumableClicked: UI element for consumable ID {0} ({1}) doesn't have reference to GameNavigationUI's Drawer!",
                    _consumable.id, _consumable.name);
        }
    }

    public void LockConsumable(bool aLock)
    {
        // An entry locked for ownership or price stays locked whatever aLock says, so this method
        // cannot enable it.
        if (_consumableIsOwned == false || _consumableIsAfforded == false)
        {
            return;
        }

        _consumableButton.interactable = !aLock;
        // A locked entry is half transparent and not clickable.
        _consumableGroup.alpha = aLock ? 0.5f : 1.0f;
    }

    public void CheckAvailabilityByOwnership()
    {
        // The flag is reset before the lock is applied, so every call updates the lock state
        // before the current ownership is saved.
        _consumableIsOwned = true;
        // For an unowned item this call disables the button and halves the alpha, and the false
        // flag stored next keeps it that way.
        LockConsumable(PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_consumable.id) == false);
        _consumableIsOwned = PokerIQLogic.Instance.PlayerModel.OwnsVanityItem(_consumable.id);
    }

    public void CheckAvailabilityByPrice(long aPlayerChips)
    {
        // Price is only checked for owned items; an unowned entry keeps its ownership lock.
        if (_consumableIsOwned == false)
        {
            return;
        }

        _consumableIsAfforded = true;
        // Example: with 400 chips and a price of 500 the entry locks and the flag goes false. A
        // later call with 600 chips resets the flag, unlocks the entry and stores true.
        LockConsumable(aPlayerChips < _consumable.chippricetouse);
        _consumableIsAfforded = aPlayerChips >= _consumable.chippricetouse;
    }

    public override void Init(int aConsumableID, string aConsumableAssetname, GameNavigationDrawer aDrawer)
    {
        // Reset so that flags left false by an earlier Init cannot block the fresh checks.
        _consumableIsOwned = true;
        _consumableIsAfforded = true;
        _consumable = PokerIQLogic.Instance.FortuneModel.GetConsumableByID(aConsumableID);
        _consumableGroup = GetComponent<CanvasGroup>();
        _consumableButton = GetComponent<Button>();

        // Setting _itemImage before base.Init makes the thumbnail go into the Image field instead
        // of the Image on this GameObject.
        _itemImage = Image;
        base.Init(_consumable.id, "Consumables/" + aConsumableAssetname + "/" + aConsumableAssetname + "Thumbnail", aDrawer);

        NameField.text = _consumable.name;
        PriceField.text = _consumable.chippricetouse.ToString();

        // Ownership is checked before price, so the price check skips unowned items.
        CheckAvailabilityByOwnership();
        CheckAvailabilityByPrice(PokerIQLogic.Instance.GameModel.OwnPlayer.chips);
    }
}
