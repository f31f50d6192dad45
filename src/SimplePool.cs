/*
 * Keeps inactive copies of a prefab as children of this object: Awake pre-creates InitialCount of
 * them, GetFromPool hands back the first inactive child or makes a new one, and DisableAllObjects
 * deactivates all of them again.
 */
using UnityEngine;

public class SimplePool : MonoBehaviour
{
    public GameObject PrefabObject;
    public int InitialCount;

    void Awake()
    {
        for (int i = 0; i < InitialCount; i++)
        {
            InstantiateNewPrefab();
        }
    }

    GameObject InstantiateNewPrefab()
    {
        GameObject t = Instantiate(PrefabObject);
        t.transform.SetParent(transform);
        t.SetActive(false);

        return t;
    }

    public GameObject GetFromPool()
    {
        //find next available prefab, return immediately
        for (int i = 0; i < transform.childCount; i++)
        {
            // The child is returned still inactive; the caller must activate it, or the next call
            // returns the same child.
            if (!transform.GetChild(i).gameObject.activeSelf)
                return transform.GetChild(i).gameObject;
        }

        //otherwise, create a new prefab because none are available.
        return InstantiateNewPrefab();
    }

    public void DisableAllObjects()
    {
        //disable every active prefab
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
                transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
