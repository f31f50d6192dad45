/*
 * Caches profile pictures as Sprites so that each picture is fetched once per key, and hands the
 * result to every Image and callback that asked while the fetch was running. Pictures come from a
 * Facebook Graph API lookup followed by a download, from the player's own picture URL, or from a
 * plain URL. A key present in _waitingImages marks a fetch in flight until it succeeds or fails.
 * The trickle methods queue requests, and a coroutine on Loom.Current starts one per frame.
 * Texture requests load through a temporary Image, then copy the result and resize it with
 * TextureScale, which splits bilinear resampling across threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Facebook.Unity;
using SELRANEX;
using Debug = SELRANEX.Debug;
using cat = SELRANEX.Debug.cat;

public class ProfilePictureCache
{
	#region Fields
	/// <summary>
	/// Finished sprites keyed by picture ID: the foreign ID followed by the width and height as
	/// strings. For example, "123" with 80 and 50 gives "1238050". URL loads use the URL itself as
	/// the key.
	/// </summary>
	private Dictionary<string, Sprite> _pictures;
	/// <summary>
	/// For the two Internal loaders, this entry is created and removed together with the
	/// _waitingImages entry of the same key. The URL loader uses only _waitingImages.
	/// </summary>
	private Dictionary<string, List<Action<Texture2D>>> _waitingTextureActions;
	/// <summary>
	/// A key present here means a fetch for it is in flight. Later requests for that key join the
	/// list instead of starting another fetch.
	/// </summary>
	private Dictionary<string, List<Image>> _waitingImages;
	/// <summary>
	/// Width and height request parameters, overwritten on each request.
	/// </summary>
	private Dictionary<string, string> _parameters;
	#endregion

	#region trickle load
	private List<string> _trickleLoadImageQueue;
	private Dictionary<string, TrickleLoadAsset> _trickleLoadImages;
	private List<string> _trickleLoadTextureQueue;
	private Dictionary<string, TrickleLoadAsset> _trickleLoadTextures;
	/// <summary>
	/// Scratch struct reused to build each queued entry. As a struct, it is copied when added to a
	/// dictionary.
	/// </summary>
	private TrickleLoadAsset _trickleLoadAssetTemp;
	/// <summary>
	/// One running flag per queue, cleared by the coroutine when its queue empties.
	/// </summary>
	private bool _trickleLoaderRunning;
	private bool _trickleImageLoaderRunning;
	#endregion


	private static ProfilePictureCache _instance;

	public ProfilePictureCache()
	{
		_waitingTextureActions = new Dictionary<string, List<Action<Texture2D>>>();
		_pictures = new Dictionary<string, Sprite>();
		_waitingImages = new Dictionary<string, List<Image>>();
		_parameters = new Dictionary<string, string>(2);

		_trickleLoadImageQueue = new List<string>();
		_trickleLoadImages = new Dictionary<string, TrickleLoadAsset>();
		_trickleLoadTextureQueue = new List<string>();
		_trickleLoadTextures = new Dictionary<string, TrickleLoadAsset>();
	}

	/// <summary>
	/// Created on first access.
	/// </summary>
	public static ProfilePictureCache Instance {
		get {
			if (_instance == null) {
				_instance = new ProfilePictureCache();
			}

			return _instance;
		}
	}

	public void LoadProfilePictureToTexture(IQ.Player aPlayer, Action<Texture2D> aCallback, Vector2 aSize = new Vector2(), bool aUseFbAPI = true)
	{
		float width = aSize.x;
		float height = aSize.y;

		// Key built from the unrounded requested size. The default zero size gives the foreign ID
		// followed by "00".
		string pictureID = aPlayer.foreignID + width + height;

		if (_pictures.ContainsKey(pictureID) && _pictures[pictureID] != null) {
			aCallback(_pictures[pictureID].texture);
		} else {
			// needs temp object, LoadProfilePictureToImage often caches the image right away, firing the callback even before AddComponent() finishes and would throw a NRE. Moved the new object creation under the if to avoid cluttering the scene with pointless gameObjects and Images
			GameObject tempGameObject = new GameObject("__ProfilePictureCache_" + aPlayer.id);
			Image tempImage = tempGameObject.AddComponent<Image>();
			// The loaders read the size from this Image's rect, then round each side down to a
			// multiple of ten, with a minimum of 50.
			tempImage.GetComponent<RectTransform>().sizeDelta = aSize;

			Action<Texture2D> textureCallback = (aTexture) => {
				// Scales a copy, so the sprite texture kept in the cache stays at its downloaded
				// size.
				aTexture = UnityEngine.Object.Instantiate(aTexture);
				// Skipped when the size is zero or within 2 pixels of the texture. With the
				// default zero size, the picture arrives at the 50x50 minimum and is passed on
				// unscaled.
				TextureScale.Scale(aTexture, Mathf.RoundToInt(width), Mathf.RoundToInt(height), 2);
				aCallback(aTexture);
				GameObject.Destroy(tempGameObject);
			};

			if (aUseFbAPI) {
				InternalLoadProfilePictureToImage(aPlayer.firstName, aPlayer.lastName, aPlayer.foreignID, tempImage, textureCallback);
			} else {
				LoadProfilePictureToImage(aPlayer, tempImage, textureCallback);
			}
		}
	}

	public void TrickleLoadProfilePictureToTexture(IQ.Player aPlayer, Action<Texture2D> aCallback, Vector2 aSize, bool aUseFbAPI = false)
	{
		// Same key as LoadProfilePictureToTexture, built from the unrounded size.
		string pictureID = aPlayer.foreignID + aSize.x + aSize.y;

		if (!IsProfilePictureCached(pictureID)) {
			// A request whose key is already queued adds nothing, including its callback.
			if (!_trickleLoadTextures.ContainsKey(pictureID)) {
				_trickleLoadAssetTemp.Player = aPlayer;
				_trickleLoadAssetTemp.Callback = aCallback;
				_trickleLoadAssetTemp.Size = aSize;
				_trickleLoadAssetTemp.UseFBAPI = aUseFbAPI;
				_trickleLoadAssetTemp.LoadToTexture = true;

				// The dictionary holds the request data and the list holds the order; the
				// coroutine reads both.
				_trickleLoadTextures.Add(pictureID, _trickleLoadAssetTemp);
				_trickleLoadTextureQueue.Add(pictureID);

				// Each queue has its own flag. A coroutine starts only when none is running for
				// that queue, and each coroutine drains only the queue it was handed.
				if (!_trickleLoaderRunning) {
					_trickleLoaderRunning = true;
					Loom.Current.StartCoroutine(TrickleLoadPictureCoroutine(_trickleLoadTextureQueue, _trickleLoadTextures));
				}
			}
		} else {
			// When the picture is cached, the callback runs at once with the cached sprite's own
			// texture, neither copied nor scaled.
			if (aCallback != null) {
				aCallback(_pictures[pictureID].texture);
			}
		}
	}

	public void LoadProfilePictureToImage(ulong aForeignID, Image aImage, Action<Texture2D> aCallback = null)
	{
		// The name arguments are used only in log messages.
		InternalLoadProfilePictureToImage("unnamed", "player", aForeignID.ToString(), aImage, aCallback);
	}


	public void LoadProfilePictureToImage(IQ.Player aPlayer, Image aImage, Action<Texture2D> aCallback = null, bool aUseFbAPI = false)
	{
		if (aUseFbAPI) {
			InternalLoadProfilePictureToImage(aPlayer.firstName, aPlayer.lastName, aPlayer.foreignID, aImage, aCallback);
		} else {
			InternalLoadProfilePictureToImage(aPlayer, aImage, aCallback);
		}
	}

	public void TrickleLoadProfilePictureToImage(IQ.Player aPlayer, Image aImage, Action<Texture2D> aCallback = null, bool aUseFbAPI = false)
	{
		// Rounded key, matching the one InternalLoadProfilePictureToImage builds from the same
		// Image.
		string pictureID = GeneratePictureID(aPlayer, aImage);

		if (!IsProfilePictureCached(pictureID)) {
			if (!_trickleLoadImages.ContainsKey(pictureID)) {
				_trickleLoadAssetTemp.Player = aPlayer;
				_trickleLoadAssetTemp.Image = aImage;
				_trickleLoadAssetTemp.Callback = aCallback;
				_trickleLoadAssetTemp.UseFBAPI = aUseFbAPI;
				_trickleLoadAssetTemp.LoadToTexture = false;

				_trickleLoadImages.Add(pictureID, _trickleLoadAssetTemp);
				_trickleLoadImageQueue.Add(pictureID);

				if (!_trickleImageLoaderRunning) {
					_trickleImageLoaderRunning = true;
					Loom.Current.StartCoroutine(TrickleLoadPictureCoroutine(_trickleLoadImageQueue, _trickleLoadImages));
				}
			}
		} else {
			aImage.sprite = _pictures[pictureID];

			if (aCallback != null) {
				aCallback(_pictures[pictureID].texture);
			}
		}
	}

	private void InternalLoadProfilePictureToImage(IQ.Player aPlayer, Image aImage, Action<Texture2D> aCallback = null)
	{
		// round resolution from float to int to improve caching and reduce unnecessary calls to FB API
		float width = RoundFloatToTen(aImage.rectTransform.rect.width);
		float height = RoundFloatToTen(aImage.rectTransform.rect.height);

		string pictureID = aPlayer.foreignID + width + height;

		// Three cases: a cached sprite is applied at once; a key already in flight just queues the
		// Image and callback; otherwise the lists are created and one download is started.
		if (_pictures.ContainsKey(pictureID) && _pictures[pictureID] != null) {
			aImage.sprite = _pictures[pictureID];

			if (aCallback != null) {
				aCallback(_pictures[pictureID].texture);
			}
		} else if (_waitingImages.ContainsKey(pictureID)) {
			_waitingImages[pictureID].Add(aImage);
			if (aCallback != null) {
				_waitingTextureActions[pictureID].Add(aCallback);
			}
		} else {
			_waitingImages[pictureID] = new List<Image> { aImage };
			_waitingTextureActions[pictureID] = new List<Action<Texture2D>>();
			if (aCallback != null) {
				_waitingTextureActions[pictureID].Add(aCallback);
			}

			// Prefers the high-resolution URL. If both are null, the download coroutine calls back
			// with null.
			string photoURL = aPlayer.high_resolution_picture ?? aPlayer.picture;
			Loom.Current.StartCoroutine(LoadFacebookProfilePictureHackCoroutine(photoURL, (aTexture) =>
			{
				// On failure, the waiting entries are removed so a later request starts a new
				// fetch. The queued callbacks and Images receive nothing.
				if (aTexture == null) {
					Debug.LogErrorFormat("Couldn't load profile picture from: {0}", cat.FB, photoURL);
					_waitingImages.Remove(pictureID);
					_waitingTextureActions.Remove(pictureID);
					return;
				}

				string resizedText = string.Empty;
				// Only downscales. For example, a 200x200 download for an 80x80 rect is scaled in
				// place to 80x80, while a 50x50 download for the same rect is kept as is.
				if ((int)width < aTexture.width) {
					resizedText = "(resized from " + aTexture.width + "x" + aTexture.height + ") ";
					TextureScale.Scale(aTexture, Mathf.RoundToInt(width), Mathf.RoundToInt(height), 2);
				}
				Debug.Log(string.Format("Loaded picture for {0}. Asked {1}x{2}, got {3}x{4} {6}(url: {5})", aPlayer, width, height, aTexture.width, aTexture.height, photoURL, resizedText), cat.FB);

				Rect textureRect = new Rect(0, 0, aTexture.width, aTexture.height);
				_pictures[pictureID] = Sprite.Create(aTexture, textureRect, Vector2.zero);

				// Callbacks run before the Images are assigned. Images destroyed while waiting are
				// skipped.
				foreach (var action in _waitingTextureActions[pictureID]) {
					action(_pictures[pictureID].texture);
				}

				foreach (var image in _waitingImages[pictureID]) {
					if (!image.IsDestroyed()) {
						image.sprite = _pictures[pictureID];
					}
				}
				// Removing the entries ends the in-flight state; from now on the key is answered
				// from _pictures.
				_waitingImages.Remove(pictureID);
				_waitingTextureActions.Remove(pictureID);
			}));
		}
	}

	private void InternalLoadProfilePictureToImage(string aFirstName, string aLastName, string aForeignID, Image aImage, Action<Texture2D> aCallback = null)
	{
		// round resolution from float to int to improve caching and reduce unnecessary calls to FB API
		float width = RoundFloatToTen(aImage.rectTransform.rect.width);
		float height = RoundFloatToTen(aImage.rectTransform.rect.height);

		string pictureID = aForeignID + width + height;

		if (_pictures.ContainsKey(pictureID) && _pictures[pictureID] != null) {
			aImage.sprite = _pictures[pictureID];

			if (aCallback != null) {
				aCallback(_pictures[pictureID].texture);
			}
		} else if (_waitingImages.ContainsKey(pictureID)) {
			_waitingImages[pictureID].Add(aImage);
			if (aCallback != null) {
				_waitingTextureActions[pictureID].Add(aCallback);
			}
		} else {
			_waitingImages[pictureID] = new List<Image> { aImage };
			_waitingTextureActions[pictureID] = new List<Action<Texture2D>>();
			if (aCallback != null) {
				_waitingTextureActions[pictureID].Add(aCallback);
			}

			// The rounded sizes are sent to the Graph API as request parameters.
			_parameters["width"] = width.ToString();
			_parameters["height"] = height.ToString();

			// With redirect=false, the reply holds the picture URL under data.url rather than the
			// image itself, and that URL is then downloaded.
			FB.API(aForeignID + "/picture?redirect=false", HttpMethod.GET, (aResult) =>
			{
				if (aResult.Error == null) {
					var photoData = aResult.ResultDictionary["data"] as IDictionary;
					string url = photoData["url"] as string;

					Loom.Current.StartCoroutine(LoadFacebookProfilePictureHackCoroutine(url, (aTexture) =>
					{
						if (aTexture == null) {
							Debug.LogErrorFormat("Couldn't load profile picture from: {0}", cat.FB, url);
							_waitingImages.Remove(pictureID);
							_waitingTextureActions.Remove(pictureID);
							return;
						}

						Debug.Log(string.Format("Loaded picture for {0}. Asked {1}x{2}, got {3}x{4} (url: {5})", aLastName, width, height, aTexture.width, aTexture.height, url), cat.FB);

						Rect textureRect = new Rect(0, 0, aTexture.width, aTexture.height);
						// No rescale on this path, because the API was already asked for the size.
						_pictures[pictureID] = Sprite.Create(aTexture, textureRect, Vector2.zero);

						foreach (var action in _waitingTextureActions[pictureID]) {
							action(_pictures[pictureID].texture);
						}

						foreach (var image in _waitingImages[pictureID]) {
							if (!image.IsDestroyed()) {
								image.sprite = _pictures[pictureID];
							}
						}
						_waitingImages.Remove(pictureID);
						_waitingTextureActions.Remove(pictureID);
					}));
				} else {
					// A failed lookup also drops the waiting entries, so the key can be requested
					// again.
					Debug.LogWarning(string.Format("Couldn't load profile picture for user {0} {1} (id:{2}): {3}", aFirstName, aLastName, aForeignID, aResult.Error), cat.FB);
					_waitingImages.Remove(pictureID);
					_waitingTextureActions.Remove(pictureID);
				}
			}, _parameters);
		}
	}

	/// <summary>
	/// Ends without calling back when the callback is missing. Calls back with null when the URL is
	/// missing, or the download fails or holds no texture.
	/// </summary>
	private IEnumerator LoadFacebookProfilePictureHackCoroutine(string aURL, Action<Texture2D> aCallback)
	{
		if (string.IsNullOrEmpty(aURL)) {
			Debug.LogWarning("Tried to load facebook profile with null or empty URL", cat.FB);
			if (aCallback != null) aCallback(null);
			yield break;
		}

		if (aCallback == null) {
			Debug.LogWarning("Tried to load facebook profile without callback", cat.FB);
			yield break;
		}

		WWW imageWWW = new WWW(aURL);
		// Yields until the download finishes. The error is checked before the texture.
		yield return imageWWW;

		if (!string.IsNullOrEmpty(imageWWW.error)) {
			Debug.LogWarningFormat("Couldn't load facebook profile picture from: {0}", cat.FB, aURL);
			aCallback(null);
		} else if (imageWWW.texture == null) {
			Debug.LogWarningFormat("URL {0} doesn't contain texture.", cat.FB, aURL);
			aCallback(null);
		} else {
			aCallback(imageWWW.texture);
		}
	}

	public void LoadProfilePictureToImage(string aURL, Image aImage)
	{
		float width = aImage.preferredWidth;
		float height = aImage.preferredHeight;

		// Keyed by URL alone, so requests for one URL at different sizes share a sprite.
		string pictureID = aURL;

		if (_pictures.ContainsKey(pictureID) && _pictures[pictureID] != null) {
			aImage.sprite = _pictures[pictureID];
		} else if (_waitingImages.ContainsKey(pictureID)) {
			_waitingImages[pictureID].Add(aImage);
		} else {
			_waitingImages[pictureID] = new List<Image> { aImage };

			_parameters["width"] = width.ToString();
			_parameters["height"] = height.ToString();

			Loom.Current.StartCoroutine(LoadPictureFromURL(aURL));
		}
	}

	private IEnumerator LoadPictureFromURL(string aURL)
	{
		WWW www = new WWW(aURL);
		yield return www;

		string pictureID = aURL;
		if (www.error == null) {
			// Uses textureNonReadable and assigns overrideSprite, unlike the other loaders, which
			// set sprite.
			Rect textureRect = new Rect(0, 0, www.textureNonReadable.width, www.textureNonReadable.height);
			_pictures[pictureID] = Sprite.Create(www.textureNonReadable, textureRect, Vector2.zero);

			foreach (var image in _waitingImages[pictureID]) {
				if (!image.IsDestroyed()) {
					image.overrideSprite = _pictures[pictureID];
				}
			}

			_waitingImages.Remove(pictureID);
		} else {
			Debug.LogWarningFormat("Couldn't load profile picture from {0} (error: {1})", cat.FB, aURL, www.error);
			_waitingImages.Remove(pictureID);
		}
	}
	#region Trickle loading stuff

	private IEnumerator TrickleLoadPictureCoroutine(List<string> aQueue, Dictionary<string, TrickleLoadAsset> aAssets)
	{
		// Re-checks the count on every pass, so requests added while the coroutine runs are
		// handled by this same coroutine.
		while (aQueue.Count > 0) {
			if (aAssets.TryGetValue(aQueue[0], out _trickleLoadAssetTemp)) {
				if (!_trickleLoadAssetTemp.LoadToTexture) {
					// Only starts the load, which finishes later. The yield after each entry
					// spreads these starts at one per frame.
					LoadProfilePictureToImage(_trickleLoadAssetTemp.Player, _trickleLoadAssetTemp.Image, _trickleLoadAssetTemp.Callback, _trickleLoadAssetTemp.UseFBAPI);
				} else {
					LoadProfilePictureToTexture(_trickleLoadAssetTemp.Player, _trickleLoadAssetTemp.Callback, _trickleLoadAssetTemp.Size, _trickleLoadAssetTemp.UseFBAPI);
				}

				// Removing the entry from both the dictionary and the queue lets the same key be
				// queued again.
				aAssets.Remove(aQueue[0]);
				aQueue.RemoveAt(0);
			} else {
				Debug.LogWarningFormat("ProfilePictureCache.TricleLoadImageCoroutine (): queue contained picture ID {0} that we don't have data for", cat.None, aQueue[0]);
				aQueue.RemoveAt(0);
			}

			yield return null;
		}

		// Identifies its queue by reference to clear the matching flag.
		if (aQueue == _trickleLoadImageQueue) {
			_trickleImageLoaderRunning = false;
		} else {
			_trickleLoaderRunning = false;
		}
	}

	#endregion

	#region Private helpers
	private string GeneratePictureID(IQ.Player aPlayer, Image aImage)
	{
		// Same key InternalLoadProfilePictureToImage builds: foreign ID plus the rounded width and
		// height.
		return aPlayer.foreignID + RoundFloatToTen(aImage.rectTransform.rect.width) + RoundFloatToTen(aImage.rectTransform.rect.height);
	}

	private bool IsProfilePictureCached(string aPictureID)
	{
		// A destroyed Sprite compares equal to null in Unity, so it counts as not cached.
		return _pictures.ContainsKey(aPictureID) && _pictures[aPictureID] != null;
	}

	private float RoundFloatToTen(float aFloat, float aMinimum = 50)
	{
		// Rounds down to a multiple of ten, never below the minimum: 87.4 gives 80, and 23 gives
		// 50.
		return Mathf.Max(aMinimum, Mathf.Floor(aFloat / 10) * 10);
	}
	#endregion

	/// <summary>
	/// Bilinear resize of a Texture2D in place, with the rows split across threads.
	/// </summary>
	private class TextureScale
	{
		public class ThreadData
		{
			public int start;
			public int end;
			public ThreadData(int s, int e)
			{
				start = s;
				end = e;
			}
		}

		/// <summary>
		/// Static state for the resize in progress, read by every worker thread.
		/// </summary>
		private static Color[] texColors;
		private static Color[] newColors;
		private static int w;
		private static float ratioX;
		private static float ratioY;
		private static int w2;
		private static int finishCount;
		private static System.Threading.Mutex mutex;

		public static void Scale(Texture2D tex, int newWidth, int newHeight, uint pixelThreshold = 0)
		{
			// Does nothing for a non-positive target, or when both sides differ by at most
			// pixelThreshold, e.g. 102x100 to 100x100 with a threshold of 2.
			if (newWidth <= 0 || newHeight <= 0 || (Mathf.Abs(tex.width - newWidth) <= pixelThreshold && Mathf.Abs(tex.height - newHeight) <= pixelThreshold)) {
				return;
			}

			texColors = tex.GetPixels();
			newColors = new Color[newWidth * newHeight];

			// Source pixels per target pixel, measured over the width minus one. Scaling 200 to
			// 100 wide gives 1.99, so target x 99 samples 197.01, between source columns 197 and
			// 198.
			ratioX = 1.0f / ((float)newWidth / (tex.width - 1));
			ratioY = 1.0f / ((float)newHeight / (tex.height - 1));
			w = tex.width;
			w2 = newWidth;
			// One band of rows per core, and never more bands than rows.
			var cores = Mathf.Min(SystemInfo.processorCount, newHeight);
			var slice = newHeight / cores;

			finishCount = 0;
			if (mutex == null) {
				mutex = new System.Threading.Mutex(false);
			}
			if (cores > 1) {
				int i = 0;
				// Cores minus one worker threads each take slice rows, and the calling thread
				// takes the rest. For height 100 on 8 cores, slice is 12: the workers cover rows 0
				// to 83 and the caller rows 84 to 99.
				for (i = 0; i < cores - 1; i++) {
					ThreadData threadData = new ThreadData(slice * i, slice * (i + 1));
					System.Threading.ParameterizedThreadStart ts = new System.Threading.ParameterizedThreadStart(InternalScale);
					System.Threading.Thread thread = new System.Threading.Thread(ts);
					thread.Start(threadData);
				}
				ThreadData _threadData = new ThreadData(slice * i, newHeight);
				InternalScale(_threadData);

				// Busy-waits until every band, including the caller's, has incremented
				// finishCount.
				while (finishCount < cores) {
					System.Threading.Thread.Sleep(1);
				}
			} else {
				InternalScale(new ThreadData(0, newHeight));
			}

			// Resize leaves the texture contents undefined, so the computed pixels are written
			// back and then uploaded with Apply.
			tex.Resize(newWidth, newHeight);
			tex.SetPixels(newColors);
			tex.Apply();
		}

		static void InternalScale(System.Object obj)
		{
			ThreadData threadData = (ThreadData)obj;
			for (var y = threadData.start; y < threadData.end; y++) {
				// Blends source rows yFloor and yFloor+1, and within each row the columns xFloor
				// and xFloor+1.
				int yFloor = (int)Mathf.Floor(y * ratioY);
				var y1 = yFloor * w;
				var y2 = (yFloor + 1) * w;
				var yw = y * w2;

				for (var x = 0; x < w2; x++) {
					var xFloor = (int)Mathf.Floor(x * ratioX);
					var xLerp = x * ratioX - xFloor;
					newColors[yw + x] = ColorLerpUnclamped(ColorLerpUnclamped(texColors[y1 + xFloor], texColors[y1 + xFloor + 1], xLerp),
														   ColorLerpUnclamped(texColors[y2 + xFloor], texColors[y2 + xFloor + 1], xLerp),
														   y * ratioY - yFloor);
				}
			}

			// The mutex guards the shared counter that Scale polls.
			mutex.WaitOne();
			finishCount++;
			mutex.ReleaseMutex();
		}

		static Color ColorLerpUnclamped(Color c1, Color c2, float value)
		{
			// Linear blend per channel, with value not clamped.
			return new Color(c1.r + (c2.r - c1.r) * value,
							  c1.g + (c2.g - c1.g) * value,
							  c1.b + (c2.b - c1.b) * value,
							  c1.a + (c2.a - c1.a) * value);
		}
	}

	/// <summary>
	/// One queued trickle request. Size is read only for texture loads, and Image only for Image
	/// loads.
	/// </summary>
	private struct TrickleLoadAsset
	{
		public IQ.Player Player;
		public Image Image;
		public Action<Texture2D> Callback;
		public bool UseFBAPI;
		public Vector2 Size;
		public bool LoadToTexture;
	}
}
