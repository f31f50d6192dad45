/*
 * Base for drawer entries: each Init overload stores the item id and drawer and sets a sprite on
 * _itemImage, either passed in directly or loaded from Resources by path.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerListItem : MonoBehaviour
{
    protected int _itemID;
    protected GameNavigationDrawer _drawer;
    protected Image _itemImage;

    public int ItemID { get { return _itemID; } }

    public virtual void Init(int aItemID, Sprite aSprite, GameNavigationDrawer aDrawer)
    {
        // A subclass can assign _itemImage before calling Init; otherwise the Image on this
        // GameObject is used.
        if (_itemImage == null)
        {
            _itemImage = GetComponent<Image>();
        }
        if (_itemImage != null && aSprite != null)
        {
            _itemImage.sprite = aSprite;
        }
        _itemID = aItemID;
        _drawer = aDrawer;
    }

    public virtual void Init(int aItemID, string aThumbnailPath, GameNavigationDrawer aDrawer)
    {
        if (_itemImage == null)
        {
            _itemImage = GetComponent<Image>();
        }
        if (_itemImage != null)
        {
            // The current sprite is kept when nothing exists at the path; if the asset there is
            // not a Sprite, the cast yields null.
            if (Resources.Load(aThumbnailPath) != null)
            {
                _itemImage.sprite = Resources.Load(aThumbnailPath, typeof(Sprite)) as Sprite;
            }
        }
        _itemID = aItemID;
        _drawer = aDrawer;
    }
}
