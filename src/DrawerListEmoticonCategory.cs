/*
 * Category button in the emoticon drawer. Init stores the drawer, category id and icon, and a
 * click passes the id to the drawer's category selection; clicks made before Init do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerListEmoticonCategory : MonoBehaviour
{
    [Header("UI Elements")]
    public Image CategoryIcon;

    private GameNavigationDrawer _drawer;
    private int _categoryID;

    public void EmoticonCategoryClicked()
    {
        if (_drawer != null)
        {
            _drawer.SelectEmoticonCategory(_categoryID);
        }
    }

    public void Init(int aEmoticonCategoryID, Sprite aEmoticonCategoryIcon, GameNavigationDrawer aDrawer)
    {
        _drawer = aDrawer;
        _categoryID = aEmoticonCategoryID;
        CategoryIcon.sprite = aEmoticonCategoryIcon;
    }
}
