/*
 * Loads one typed asset from a single remote asset bundle and hands it to a callback. The bundle
 * is fetched through Unity's download cache, which is keyed by URL and version. The constructor
 * fixes that URL and version, and LoadAsset runs as a coroutine. Every call shares one WWW
 * downloader, so only the first call starts a download and later calls wait on the same request.
 * On a download failure the coroutine ends without invoking the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager
{
    public bool DownloadAssetsInEditor = true;

    public AssetBundleManager(string aAssetURL, int aAssetBundleVersion)
    {
        // The version is appended as a query string, so URL "bundles/ui" with version 7 becomes
        // "bundles/ui?7".
        _assetBundleURL = string.Format("{0}?{1}", aAssetURL, aAssetBundleVersion);
        _assetBundleVersion = aAssetBundleVersion;
    }

    public IEnumerator LoadAsset<T>(string assetPath, System.Action<T> aCallback) where T : Object
    {
        // The result starts as null and stays null on the editor path, so the callback receives
        // null there and the warning below is logged.
        var assetObject = (T)(Object)null;

        if (Application.isEditor && !DownloadAssetsInEditor)
        {
            Debug.LogFormat("Loading asset directly from hierarchy (Editor): {0}", assetPath);
        }
        else
        {
            // This is read before the download starts, so the "Downloaded" log later appears only
            // when the bundle was not already in the cache.
            var cached = Caching.IsVersionCached(_assetBundleURL, _assetBundleVersion);

            // Only the first caller creates the request; concurrent or later calls yield on the
            // same WWW and reuse its bundle.
            if (_assetBundleDownloader == null)
            {
                SELRANEX.Debug.LogFormat("Downloading or using cached Asset Bundle {0} (cached: {1})", SELRANEX.Debug.cat.Network, _assetBundleURL, cached);
                _assetBundleDownloader = WWW.LoadFromCacheOrDownload(_assetBundleURL, _assetBundleVersion);
            }

            yield return _assetBundleDownloader;

            // The downloader can be null here because another coroutine waiting on the same
            // request may have cleared it after an error.
            if (_assetBundleDownloader == null || !string.IsNullOrEmpty(_assetBundleDownloader.error))
            {
                if (_assetBundleDownloader == null)
                {
                    SELRANEX.Debug.LogWarningFormat("Failed pending Asset Bundle download (bundle: {0}, version: {1})", SELRANEX.Debug.cat.Network, _assetBundleURL, _assetBundleVersion);
                }
                else
                {
                    SELRANEX.Debug.LogErrorFormat("Failed to download Asset Bundle (bundle: {0}, version: {1}, error: {2})", SELRANEX.Debug.cat.Network, _assetBundleURL, _assetBundleVersion, _assetBundleDownloader.error);
                    // Clearing the downloader lets the next LoadAsset call start a fresh download
                    // instead of reusing the failed one.
                    _assetBundleDownloader = null;
                }

                yield break;
            }

            if (!cached)
            {
                SELRANEX.Debug.LogFormat("Downloaded Asset Bundle {0}", SELRANEX.Debug.cat.Network, _assetBundleURL);
            }

            var assetBundle = _assetBundleDownloader.assetBundle;

            SELRANEX.Debug.LogFormat("Loading asset from Asset Bundle: {0}", SELRANEX.Debug.cat.Trace, assetPath);
            var assetBundleRequest = assetBundle.LoadAssetAsync<T>(assetPath);

            yield return assetBundleRequest;

            SELRANEX.Debug.Log("Bundle Request finished", SELRANEX.Debug.cat.Trace);
            // `as T` yields null when the asset is missing or of another type, which leads to the
            // warning below.
            assetObject = assetBundleRequest.asset as T;
        }

        if (assetObject == null)
            SELRANEX.Debug.LogWarningFormat("Could not load asset {0}", SELRANEX.Debug.cat.Network, assetPath);

        aCallback(assetObject);
    }

    public override string ToString()
    {
        // The cache state is queried live on each call, so the text can change after a download
        // completes.
        return string.Format("[AssetBundleManager]: {0} (v{1}, cached: {2})", _assetBundleURL, _assetBundleVersion, Caching.IsVersionCached(_assetBundleURL, _assetBundleVersion));
    }

    /// <summary>
    /// Stays null until the first load, and is reset to null after a failed download.
    /// </summary>
    private WWW _assetBundleDownloader;

    private string _assetBundleURL;

    private int _assetBundleVersion;
}
