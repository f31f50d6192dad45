/*
 * Tags a drawer button with the content category ShowContent opens.
 */
using UnityEngine;

public class GameNavigationDrawerButton : MonoBehaviour
{
    [Header("Settings")]
    public GameNavigationDrawer.ContentTypes Category;
}
