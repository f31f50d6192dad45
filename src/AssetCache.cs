/*
 * Keeps one map from resource path to loaded Unity object so repeated loads of the same path skip
 * Resources. The blocking LoadAsset and the coroutine LoadAssetAsync both check GetAssetFromCache
 * first, fall back to Resources.Load or Resources.LoadAsync, and store only non-null results
 * through CacheAsset. Instance lazily creates one shared cache, though the public constructor also
 * allows separate ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple caching for Resources.Load
/// 
/// Avoids loading assets that are loaded multiple times during
/// games.  For each load it saves the result to cache and if possible, checks 
/// the cache first before making a new call to Resources.Load.
/// </summary>
public class AssetCache {
    /// <summary>
    /// Keyed by path alone, not by type, so each path holds at most one object.
    /// </summary>
    private IDictionary<string, UnityEngine.Object> _assetCache;
    private static AssetCache _instance;

    public AssetCache() {
        _assetCache = new Dictionary<string, UnityEngine.Object>();
    }

    public static AssetCache Instance {
        get {
            // Created on first access.
            if (_instance == null) {
                _instance = new AssetCache();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Must be run as a coroutine; the result arrives only through aCallback, which is invoked
    /// exactly once, with null when the load fails.
    /// </summary>
    public IEnumerator LoadAssetAsync<T>(string aAssetPath, Action<T> aCallback) where T : UnityEngine.Object {
        // Return an already loaded asset
        T assetObject = GetAssetFromCache<T>(aAssetPath);
        if (assetObject != null) {
            Debug.LogFormat("Loaded asset from cache (asset: {0})", aAssetPath);
            aCallback(assetObject);
            yield break;
        }

        Debug.LogFormat("Loading asset asynchronously (asset: {0})", aAssetPath);
        ResourceRequest request = Resources.LoadAsync<T>(aAssetPath);
        // Suspends the coroutine until Unity finishes the asynchronous load.
        yield return request;
        assetObject = request.asset as T;
        if (assetObject == null) {
            Debug.LogWarningFormat("Could not load asset {0}", aAssetPath);
        } else {
            Debug.LogFormat("Loaded asset (asset: {0}, type: {1})", aAssetPath, typeof(T));
            // Failed loads are not cached, so a later call for the same path tries again.
            CacheAsset(aAssetPath, assetObject);
        }

        aCallback(assetObject);
    }

    /// <summary>
    /// Synchronous counterpart of LoadAssetAsync; returns null when the resource cannot be loaded
    /// as T.
    /// </summary>
    public T LoadAsset<T>(string aAssetPath) where T: UnityEngine.Object {
        // Return an already loaded asset
        T assetObject = GetAssetFromCache<T>(aAssetPath);
        if (assetObject != null) {
            Debug.LogFormat("Loaded asset from cache (asset: {0})", aAssetPath);
            return assetObject;
        }

        Debug.LogFormat("Loading asset in blocking mode (asset: {0})", aAssetPath);
        assetObject = Resources.Load<T>(aAssetPath);
        if (assetObject == null) {
            Debug.LogWarningFormat("Could not load asset {0}", aAssetPath);
        } else {
            Debug.LogFormat("Loaded asset (asset: {0}, type: {1})", aAssetPath, typeof(T));
            CacheAsset(aAssetPath, assetObject);
        }
        return assetObject;
    }

    private T GetAssetFromCache<T>(string aAssetPath) where T : UnityEngine.Object {
        UnityEngine.Object obj;
        _assetCache.TryGetValue(aAssetPath, out obj);
        // Because the key ignores type, an entry cached as one type comes back null when asked for
        // as an unrelated type, so the caller reloads and CacheAsset overwrites it. For example,
        // "ui/icon" cached as Texture2D but requested as Sprite fails the cast and triggers a
        // fresh load.
        T asset = obj as T;
        return asset;
    }

    private void CacheAsset(string aAssetPath, UnityEngine.Object aObject) {
        Debug.LogFormat("Caching asset {0}", aAssetPath);
        if (_assetCache.ContainsKey(aAssetPath)) {
            Debug.LogWarningFormat("AssetCache already contains cached asset '{0}'. Overwriting.", aAssetPath);
        }
        // The indexer replaces any existing entry rather than throwing.
        _assetCache[aAssetPath] = aObject;
    }
}
