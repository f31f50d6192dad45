/*
 * Drawer entry whose click sends wearable id -1 to the drawer's SelectWearable once Init has
 * stored the drawer.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerListNoWearable : MonoBehaviour
{
    private GameNavigationDrawer _drawer;

    public void NoWearableClicked()
    {
        if (_drawer != null)
        {
            _drawer.SelectWearable(-1);
        }
    }

    public void Init(GameNavigationDrawer aDrawer)
    {
        _drawer = aDrawer;
    }
}
