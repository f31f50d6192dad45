/*
 * Loads a wearable prefab by ID, WearableItem or Resources path and returns a new instance of it.
 * The ID overload resolves through FortuneModel, and the record overload builds a path. The path
 * overload loads it and falls back to the fortune placeholder prefab if the wearable is missing.
 * It throws if the placeholder is missing as well.
 */
using System;
using UnityEngine;
using SELRANEX;

public class TableWearableManager : MonoBehaviour
{
    #region constants
    const string PLACEHOLDER_PREFAB_PATH = "Fortunes/FortunePlaceholder";
    const string PREMIUM_GOLD_CHIP_PREFAB_PATH = "Premium Gold Chip/PremiumGoldChip";
    #endregion
    void Start()
    {

    }

    public GameObject InstantiateWearableItemPrefab(int aWearableItemID)
    {
        FortuneModel fortuneModel = PokerIQLogic.Instance.FortuneModel;
        WearableItem wearableItem = fortuneModel.GetWearableByID(aWearableItemID);

        return InstantiateWearableItemPrefab(wearableItem);
    }

    public GameObject InstantiateWearableItemPrefab(WearableItem aWearableItem)
    {
        UnityEngine.Debug.LogFormat("Wearable Item item: {0}", aWearableItem.assetname);

        // Resources-relative path without extension, e.g. "Wearables/X/X" for asset name "X".
        string wearableItemFilename = "Wearables/" + aWearableItem.assetname + "/" + aWearableItem.assetname;

       return InstantiateWearableItemPrefab(wearableItemFilename);
    }

    public GameObject InstantiateWearableItemPrefab(string aWearableItemFilename)
    {
        GameObject fortunePrefab = Resources.Load(aWearableItemFilename, typeof(GameObject)) as GameObject;

        if (fortunePrefab == null)
        {
            UnityEngine.Debug.LogWarningFormat("Couldn't load fortune prefab: '{0}' ...", aWearableItemFilename);
            fortunePrefab = Resources.Load(PLACEHOLDER_PREFAB_PATH, typeof(GameObject)) as GameObject;

            if (fortunePrefab == null)
            {
                // The message names the fortune placeholder because wearables share that fallback
                // prefab.
                throw new Exception("Couldn't load placeholder prefab at Fortunes/FortunePlaceholder");
            }

        }

        GameObject fortune = Instantiate(fortunePrefab);

        return fortune;
    }

    /// <summary>
    /// The test paths point at fortune prefabs and run through the wearable loader, so any that are
    /// missing come back as placeholder instances.
    /// </summary>
    [ContextMenu("InstantiateTestPrefabs")]
    void InstantiateTestPrefabs()
    {
        string[] prefabPaths = { 
            "Fortunes/LasVegas/2_GoldenPorsche/GoldenPorsche",
            "Fortunes/LasVegas/7_VintageGuitar/VintageGuitar",
            "Fortunes/LasVegas/1_KingsShades/KingsShades"
        };

        foreach (string path in prefabPaths)
        {
            InstantiateWearableItemPrefab(path);
        }
    }
}
