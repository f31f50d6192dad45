/*
 * On Start, activates the listed objects in EnableGameObjects and deactivates those in
 * DisableGameObjects, skipping null entries.
 */
using UnityEngine;
public class EnableOrDisableObjects : MonoBehaviour
{
    public GameObject[] EnableGameObjects;
    public GameObject[] DisableGameObjects;

    private void Start()
    {
        foreach (GameObject enableGameObject in EnableGameObjects)
        {
            if (enableGameObject != null)
            {
                enableGameObject.SetActive(true);
            }
        }

        // This runs after the enable loop, so an object listed in both arrays ends up inactive.
        foreach (GameObject disableGameObject in DisableGameObjects)
        {
            if (disableGameObject != null)
            {
                disableGameObject.SetActive(false);
            }
        }
    }
}
