/*
 * Turns fortune ids into sprites on UI Image components, loading each texture from one downloaded
 * asset bundle and remembering the resulting sprite by id. LoadFortunePictureToImage either
 * applies a cached sprite at once or queues the Image under the id, starting one LoadPicture
 * coroutine per id on Loom.Current. LoadPicture shares a single WWW download among all pending
 * ids, pulls the texture by name from the bundle, builds a sprite and applies it to every queued
 * Image not yet destroyed. LoadAsset<T> separately forwards to an AssetBundleManager built from a
 * different bundle directory and the configured version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FortunePictureCache {
  Dictionary<string,Sprite> _pictures;
  /// <summary>
  /// Images waiting on each id; a key being present also marks that a LoadPicture coroutine for
  /// that id is in progress.
  /// </summary>
  Dictionary<string,List<Image>> _waitingImages;
  AssetBundleManager _assetBundleManager;
  // Handles downloading (via WWW class and coroutine)
  WWW _assetBundleDownloader;

  static FortunePictureCache _instance;

  string FORTUNE_BUNDLE_URL;
  string ASSET_BUNDLE_DIR;
  int ASSET_BUNDLE_V; // Version; bumps up when new game asset files are published

  public FortunePictureCache() {
    _pictures = new Dictionary<string, Sprite>();
    _waitingImages = new Dictionary<string, List<Image>>();

    FORTUNE_BUNDLE_URL = string.Format("{0}://{1}/~devuser/assetbundles/{2}/{3}/{4}",
      IQ.Config.PROTOCOL, IQ.Config.ASSET_HOST, IQ.Config.GAME_NAME, IQ.Config.ENV, "graphics/fortunes");

    ASSET_BUNDLE_DIR = string.Format("{0}://{1}/static/{2}/assets/AssetBundles/{3}/{4}",
      IQ.Config.PROTOCOL, IQ.Config.ASSET_HOST, IQ.Config.GAME_NAME, IQ.Config.AssetBundleEnv, "fortunes/fortunes");

    ASSET_BUNDLE_V = PokerIQLogic.Instance.PokerConfigModel.PokerFortunes_AssetBundle_Fortunes_v;
    if (ASSET_BUNDLE_V == 1) {
      SELRANEX.Debug.LogWarningFormat("Asset bundle version for {0} is {1}. This is the default value and most likely wrong.",
        SELRANEX.Debug.cat.General, ASSET_BUNDLE_DIR, ASSET_BUNDLE_V);
    }

    _assetBundleManager = new AssetBundleManager(ASSET_BUNDLE_DIR, ASSET_BUNDLE_V);
    SELRANEX.Debug.LogFormat("Created new Asset Bundle Manager for fortunes (manager: {0})",
      SELRANEX.Debug.cat.Assets, _assetBundleManager);
  }

  public static FortunePictureCache Instance {
    get {
      if (_instance == null) {
        _instance = new FortunePictureCache();
      }
      return _instance;
    }
  }


  public void LoadFortunePictureToImage(Fortune aFortune, Image aImage) {    
    var id = aFortune.id.ToString();
    // Both the key and a non-null sprite are required before applying it directly.
    if (_pictures.ContainsKey(id) && _pictures[id] != null) {
      aImage.overrideSprite = _pictures[id];
    } else {
      // Only the first request for an id starts a coroutine; later requests join its list and are
      // served when it finishes.
      if (_waitingImages.ContainsKey(id)) {
        _waitingImages[id].Add(aImage);
      } else {
        _waitingImages[id] = new List<Image> { aImage };
        Loom.Current.StartCoroutine(LoadPicture(id, string.Format("{0}/{1}", FORTUNE_BUNDLE_URL, id)));
      }
    }
  }


  IEnumerator LoadPicture(string aID, string aURL) {
    // The URL is built as FORTUNE_BUNDLE_URL/id, so the filename is the id itself. For example, id
    // 42 gives "42", the asset name looked up in the bundle.
    string filename = aURL.Split('/').Last();
    Texture2D texture = null;

    if (Application.isEditor && !IQ.Config.DOWNLOAD_ASSETS_IN_EDITOR) {
        var assetRootDir = "assets/resources/fortunes/";
        var path = assetRootDir + filename;

        Debug.LogFormat("Loading asset directly from hierarchy (Editor): {0}", path);
    } else {
        if (_assetBundleDownloader == null) {
            var assetBundleV = PokerIQLogic.Instance.PokerConfigModel.PokerFortunes_AssetBundle_Fortunes_v;
            Debug.LogFormat("Downloading or using cached fortunes Asset Bundle {0} (cached: {1})",
                FORTUNE_BUNDLE_URL, Caching.IsVersionCached(FORTUNE_BUNDLE_URL, assetBundleV));
            // LoadFromCacheOrDownload reuses Unity's cached copy when this version is already
            // cached.
            _assetBundleDownloader = WWW.LoadFromCacheOrDownload(FORTUNE_BUNDLE_URL, assetBundleV);
        }
        yield return _assetBundleDownloader;

        // A null here means another coroutine cleared the shared downloader after a failure while
        // this one waited. Clearing it on error lets the next request start a new download.
        if (_assetBundleDownloader == null || !string.IsNullOrEmpty(_assetBundleDownloader.error)) {
            if (_assetBundleDownloader == null) {
                Debug.LogWarningFormat("Failed pending Asset Bundle download (bundle: {0})", FORTUNE_BUNDLE_URL);
            } else {
                Debug.LogErrorFormat("Failed to download Asset Bundle (bundle: {0}, error: {1})", FORTUNE_BUNDLE_URL, _assetBundleDownloader.error);
                _assetBundleDownloader = null;
            }
            // Dropping the queue leaves those images with their current sprite; the next call for
            // this id starts over.
            _waitingImages.Remove(aID);
            yield break;
        }

        AssetBundle fortuneBundle = _assetBundleDownloader.assetBundle;
        // No need for any caching, since the (entire) asset bundle has been downloaded

        Debug.LogFormat("Loading asset from Asset Bundle: {0}", filename);
        AssetBundleRequest textureRequest = fortuneBundle.LoadAssetAsync<Texture2D>(filename);
        yield return textureRequest;
        texture = textureRequest.asset as Texture2D;
    }
    if (texture == null) {
        Debug.LogWarningFormat("Could not load asset {0}", filename);
        _waitingImages.Remove(aID);
        yield break;
    }
    
    var rect = new Rect(0, 0, texture.width, texture.height);
    // The rect covers the whole texture with its pivot at Vector2.zero (bottom-left). For example,
    // a 256x128 texture gives the rect 0,0,256,128.
    _pictures[aID] = Sprite.Create(texture, rect, Vector2.zero);

    foreach (Image i in _waitingImages[aID]) {
      // Images destroyed while waiting are skipped.
      if (!i.IsDestroyed()) {
        i.overrideSprite = _pictures[aID];
      }
    }
    _waitingImages.Remove(aID);
  }


  /// <summary>
  /// Returns the manager's enumerator unchanged; the caller must run it as a coroutine.
  /// </summary>
  public IEnumerator LoadAsset<T>(string assetPath, Action<T> aCallback) where T : UnityEngine.Object {
    return _assetBundleManager.LoadAsset<T>(assetPath, aCallback);
  }
}
