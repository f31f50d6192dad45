/*
 * Loads a fortune prefab and returns a fresh instance of it, swapping in a placeholder prefab when
 * the requested one cannot be found. Requests can start from a fortune ID, a Fortune record or a
 * path, and each overload narrows the request before handing it to the next. The synchronous route
 * loads from a Resources folder. The callback route loads a full asset path through
 * FortunePictureCache and passes the new instance to the caller's callback. Gold items do not use
 * this chain and always load a single fixed premium gold prefab.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using SELRANEX;

public class TableFortuneManager : MonoBehaviour
{
    const string PLACEHOLDER_PREFAB_PATH = "Fortunes/FortunePlaceholder";
    const string PREMIUM_GOLD_CHIP_PREFAB_PATH = "PremiumGold/PremiumGold3D";

    void Start()
    {

    }

    /// <summary>
    /// Looks the ID up in the FortuneModel held by PokerIQLogic and then follows the synchronous
    /// Fortune overload.
    /// </summary>
    public GameObject InstantiatePlayerBetPrefab(int aFortuneID)
    {
        FortuneModel fortuneModel = PokerIQLogic.Instance.FortuneModel;
        Fortune fortune = fortuneModel.GetFortune(aFortuneID);

        return InstantiatePlayerBetPrefab(fortune);
    }

    public IEnumerator InstantiatePlayerBetPrefab(Fortune aFortune, Action<GameObject> aCallback)
    {
        SELRANEX.Debug.LogFormat("Fortune item: {0} - {1}", SELRANEX.Debug.cat.Fortunes, aFortune.name, aFortune.description);

        // Unlike the Resources path below, this is a full project path with folder prefix and
        // extension, e.g. "assets/graphics/fortunes/X/X.prefab" for asset name "X".
        string fortuneFilename = string.Format("assets/graphics/fortunes/{0}/{0}.prefab", aFortune.assetname);

        return InstantiatePlayerBetPrefab(fortuneFilename, aCallback);
    }

    public GameObject InstantiatePlayerBetPrefab(Fortune aFortune)
    {
        SELRANEX.Debug.LogFormat("Fortune item: {0} - {1}", SELRANEX.Debug.cat.Fortunes, aFortune.name, aFortune.description);
        // Path is relative to a Resources folder and omits the file extension, e.g.
        // "fortunes/X/X" for asset name "X".
        string fortuneFilename = string.Format("fortunes/{0}/{0}", aFortune.assetname);
        return InstantiatePlayerBetPrefab(fortuneFilename);
    }

    public IEnumerator InstantiatePlayerBetPrefab(string aFortuneFilename, Action<GameObject> aCallback)
    {
        // The path is lowercased for the cache lookup, while the warning logs the caller's
        // original casing.
        return FortunePictureCache.Instance.LoadAsset<GameObject>(aFortuneFilename.ToLower(),
            delegate (GameObject fortunePrefab)
            {
                // A missing asset falls back to the placeholder; if that is also missing the
                // exception is thrown inside the callback, so aCallback is never reached.
                if (fortunePrefab == null)
                {
                    SELRANEX.Debug.LogWarningFormat("Couldn't load fortune prefab: '{0}' ...", SELRANEX.Debug.cat.Fortunes, aFortuneFilename);
                    fortunePrefab = Resources.Load(PLACEHOLDER_PREFAB_PATH, typeof(GameObject)) as GameObject;
                    
                    if (fortunePrefab == null)
                    {
                        throw new Exception("Couldn't load placeholder prefab at Fortunes/FortunePlaceholder");
                    }

                }

                // Every call makes a new scene copy; the loaded prefab asset itself is never
                // handed out.
                GameObject fortune = Instantiate(fortunePrefab);
                aCallback(fortune);
            }
        );
    }

    public GameObject InstantiatePlayerBetPrefab(string aFortuneFilename)
    {
        // aFortuneFilename must be relative to a Resources folder and have no extension.
        GameObject fortunePrefab = Resources.Load(aFortuneFilename, typeof(GameObject)) as GameObject;

        if (fortunePrefab == null)
        {
            SELRANEX.Debug.LogWarningFormat("Couldn't load fortune prefab: '{0}' ...", SELRANEX.Debug.cat.Fortunes, aFortuneFilename);
            fortunePrefab = Resources.Load(PLACEHOLDER_PREFAB_PATH, typeof(GameObject)) as GameObject;

            if (fortunePrefab == null)
            {
                throw new Exception("Couldn't load placeholder prefab at Fortunes/FortunePlaceholder");
            }

        }

        GameObject fortune = Instantiate(fortunePrefab);

        return fortune;
    }

    public GameObject InstantiateGoldItemPrefab(GoldItem aGoldItem)
    {
        // aGoldItem only feeds the log line below; every gold item gets an instance of the same
        // prefab.
        GameObject fortunePrefab = Resources.Load(PREMIUM_GOLD_CHIP_PREFAB_PATH, typeof(GameObject)) as GameObject;

        if (fortunePrefab == null)
            throw new Exception("Couldn't load placeholder prefab at PremiumGold/PremiumGold3D");

        GameObject fortune = Instantiate(fortunePrefab);
        SELRANEX.Debug.LogFormat("Gold item: {0} - {1}", SELRANEX.Debug.cat.Fortunes, aGoldItem.name, aGoldItem.description);
        return fortune;
    }

    /// <summary>
    /// Run from the component's context menu in the editor; the instances it creates are left in
    /// the scene.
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
            InstantiatePlayerBetPrefab(path);
        }
    }
}
