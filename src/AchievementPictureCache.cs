/*
 * Caches achievement icon sprites by achievement id and assigns them to UI Image components. A
 * request either applies a cached sprite at once, joins the pending list of an id already loading,
 * or starts a coroutine on Loom.Current. That coroutine loads a texture from one shared asset
 * bundle, wraps it in a sprite, sets it on every waiting image and clears the id's pending list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPictureCache
{
	public AchievementPictureCache ()
	{
		_pictures = new Dictionary<string, Sprite> ();
		_waitingImages = new Dictionary<string, List<Image>> ();
	}

	public static AchievementPictureCache Instance
	{
		get {
			if (_instance == null) {
				_instance = new AchievementPictureCache ();
			}
			return _instance;
		}
	}

	public void LoadProfilePictureToImage(IQ.Achievement aAchievement, Image aImage)
	{
		string id = aAchievement.id.ToString ();
		if (_pictures.ContainsKey (id) && _pictures [id] != null) {
			aImage.overrideSprite = _pictures [id];
		} else if (_waitingImages.ContainsKey (id)) {
			_waitingImages [id].Add (aImage);
		} else {
			_waitingImages [id] = new List<Image> () { aImage };
			Loom.Current.StartCoroutine (LoadPicture (id, aAchievement.icon_large));
		}
	}

	private IEnumerator LoadPicture(string aID, string aURL)
	{
		// The asset name is the last URL segment, e.g. "x/y/icon.png" gives "icon.png".
		string filename = aURL.Split('/').Last();
		Texture2D texture = null;

		if (Application.isEditor && !IQ.Config.DOWNLOAD_ASSETS_IN_EDITOR) 
		{
			string assetPath = IQ.Config.ACHIEVEMENT_DIR + filename;
			Debug.LogFormat ("Loading asset directly from hierarchy (Editor): {0}", assetPath);
		} 
		else 
		{
			if (_assetBundleDownloader == null) 
			{
				Debug.LogFormat ("Downloading or using cached achievements Asset Bundle {0} (cached: {1})", IQ.Config.ACHIEVEMENT_BUNDLE_URL, Caching.IsVersionCached(IQ.Config.ACHIEVEMENT_BUNDLE_URL, 1));
				_assetBundleDownloader = WWW.LoadFromCacheOrDownload (IQ.Config.ACHIEVEMENT_BUNDLE_URL, 1);
			}
		
			// Every coroutine waits on the same download, so the bundle is fetched once.
			yield return _assetBundleDownloader;

			// The download can be null here if another coroutine's failure cleared it while this
			// one waited.
			if (_assetBundleDownloader == null || !string.IsNullOrEmpty (_assetBundleDownloader.error)) {
				if (_assetBundleDownloader == null) {
					Debug.LogWarningFormat ("Failed pending Asset Bundle download (bundle: {0})", IQ.Config.ACHIEVEMENT_BUNDLE_URL);
				} else {
					Debug.LogErrorFormat ("Failed to download Asset Bundle (bundle: {0}, error: {1})", IQ.Config.ACHIEVEMENT_BUNDLE_URL, _assetBundleDownloader.error);
					// Clearing the download lets a later request try again.
					_assetBundleDownloader = null;
				}
				// Dropping the pending list means the next request for this id starts a fresh
				// load.
				_waitingImages.Remove (aID);
				yield break;
			}
		
			AssetBundle achievementBundle = _assetBundleDownloader.assetBundle;
			Debug.LogFormat ("Loading asset from Asset Bundle: {0}", filename);
			AssetBundleRequest textureRequest = achievementBundle.LoadAssetAsync<Texture2D>(filename);
			yield return textureRequest;
			texture = textureRequest.asset as Texture2D;
		}

		if (texture == null) {
			Debug.LogWarningFormat ("Could not load asset {0}", filename);
			_waitingImages.Remove (aID);
			yield break;
		}

		Rect rect = new Rect(0, 0, texture.width, texture.height);
		_pictures [aID] = Sprite.Create (texture, rect, Vector2.zero);

		foreach (Image image in _waitingImages[aID]) {
			// Images may be destroyed while the load runs, so those are skipped.
			if (!image.IsDestroyed ())
				image.overrideSprite = _pictures [aID];
		}
		_waitingImages.Remove (aID);
	}

	private Dictionary<string, Sprite> _pictures;
	private Dictionary<string, List<Image>> _waitingImages;
	private WWW _assetBundleDownloader;
	private static AchievementPictureCache _instance;
}
