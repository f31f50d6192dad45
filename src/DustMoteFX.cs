/*
 * Animates a pool of UI images as drifting, fading dust motes. Awake calls Init, which drops
 * unusable entries from Motes, hides the rest, and records a bounding box of their starting
 * positions. Init then starts the MoteLoop coroutine and subscribes HandleStateChanged. MoteLoop
 * counts down a spawn timer and the per-mote busy timers in _moteTimers, and picks an idle mote
 * for SpawnMote. SpawnMote chooses a placement style, sets scale and position, and starts
 * LeanTween fade, move and rotate tweens whose length matches the busy time it stores. A
 * lobby-to-game state change stops new spawns until the reverse change.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class DustMoteFX : MonoBehaviour
{
  /// <summary>
  /// RANDOM spreads motes over the bounding box. HOTSPOTS spawns them around a hotspot rect.
  /// BOTHABOVE flips a coin between those two on each spawn.
  /// </summary>
  public enum MoteSpawnModes { RANDOM, HOTSPOTS, BOTHABOVE, SPOTLIGHT };

  public MoteSpawnModes MoteSpawnMode;
  public bool PrintDebug;

  /// <summary>
  /// When set, Random.Range(0, 3) &gt; 0 makes two of every three spawns try the SPOTLIGHT style.
  /// </summary>
  [HideInInspector]
  public RectTransform LocationSpotlightRect;

  private IEnumerator MoteRoutine;
  /// <summary>
  /// Seconds left until the next spawn attempt.
  /// </summary>
  private float _moteTimer;
  private bool _randomMoteFound;
  private bool _hibernateEffect;

  [Header("Settings")]
  public float MotionMultiplier = 1;

  [Header("Motes")]
  public List<RectTransform> Motes = new List<RectTransform>();
  /// <summary>
  /// Keyed by index into Motes; a mote is busy while it has an entry, and the value is the seconds
  /// left of its tweens.
  /// </summary>
  private Dictionary<int, float> _moteTimers = new Dictionary<int, float>();
  public float MinMoteBrightness = 0.1f;
  public float MaxMoteBrightness = 0.3f;
  public float MinMoteScale = 0.7f;
  public float MaxMoteScale = 1;

  [Header("Hotspots")]
  public List<RectTransform> Hotspots = new List<RectTransform>();
  private Vector2 _hotspotSpawnPoint = Vector2.zero;

  /// <summary>
  /// Bounding box of the motes' starting local positions, filled by Init and used by the RANDOM
  /// style.
  /// </summary>
  private Vector2 _moteMinPosition = Vector2.zero;
  private Vector2 _moteMaxPosition = Vector2.zero;
  private Vector2 _moteNewPosition = Vector2.zero;
  private float _moteNewScaleValue = 1;
  private Vector3 _moteNewScale = Vector3.zero;
  private Vector3 _moteRotationVector = new Vector3(0, 0, 45);
  /// <summary>
  /// Caps the random picks per spawn at 100, so the search ends even when every mote is busy.
  /// </summary>
  private int _randomMoteSafety = 100;
  private Color32 _invisibleColor = new Color32(255, 255, 255, 0);

  void Awake()
  {
    Init();
  }

  IEnumerator MoteLoop()
  {
    // The first pass uses the frame delta; later passes use the delay that was just waited.
    float _timeChange = Time.deltaTime;

    while (true)
    {
      if (PrintDebug)
        Debug.Log("Mote loop start");

      _moteTimer -= _timeChange;

      // Waits at most 1 second, shortened to the nearest busy-timer expiry or spawn time. Example:
      // timers 2.5 and 0.4 with a new spawn timer of 0.7 give a wait of 0.4.
      float _cycleEndDelay = 1;

      for (int i = 0; i < Motes.Count; i++)
      {
        if (!_moteTimers.ContainsKey(i))
          continue;

        _moteTimers[i] = _moteTimers[i] - _timeChange;

        if (_moteTimers[i] <= 0)
        {
          _moteTimers.Remove(i);

          if (PrintDebug)
            Debug.Log("Mote timer for mote " + i + " ran out, removing from dictionary");
        }
        else
        {
          _cycleEndDelay = Mathf.Min(_cycleEndDelay, _moteTimers[i]);

          if (PrintDebug)
            Debug.Log("Updating mote timer for mote " + i + ": " + _moteTimers[i]);
        }
      }

      if (PrintDebug)
        Debug.Log("Spawn motes? " + (_moteTimer <= 0 ? "Yes!" : "Not yet") + " (" + _moteTimer + ")");

      if (!_hibernateEffect && _moteTimer <= 0)
      {
        // The next spawn comes 0.5 to 1 seconds later.
        _moteTimer = Random.Range(0.5f, 1);

        _cycleEndDelay = Mathf.Min(_cycleEndDelay, _moteTimer);

        _randomMoteFound = false;
        _randomMoteSafety = 100;

        // Picks random indices until an idle mote is found; after 100 busy hits, this spawn is
        // skipped.
        while (!_randomMoteFound && _randomMoteSafety > 0)
        {
          int _motePick = Random.Range(0, Motes.Count);

          if (!_moteTimers.ContainsKey(_motePick))
          {
            SpawnMote(_motePick);

            _randomMoteFound = true;
          }
          else
          {
            _randomMoteSafety--;
          }
        }
      }

      yield return new WaitForSeconds(_cycleEndDelay);

      _timeChange = _cycleEndDelay;

      // While hibernating with no busy motes, polls once a second; _moteTimer is not advanced
      // meanwhile.
      while (_hibernateEffect && _moteTimers.Count == 0)
        yield return new WaitForSeconds(1);
    }
  }

  void SpawnMote(int aMoteIndex)
  {
    // BOTHABOVE here means no style has been picked yet. In RANDOM or HOTSPOTS mode the branches
    // below match on MoteSpawnMode itself, so the SPOTLIGHT override cannot win there.
    MoteSpawnModes _spawnType = MoteSpawnModes.BOTHABOVE;

    if (MoteSpawnMode == MoteSpawnModes.BOTHABOVE)
      _spawnType = (Random.Range(0, 2) == 0 ? MoteSpawnModes.RANDOM : MoteSpawnModes.HOTSPOTS);

    // If no branch matches, no timer is stored and the mote stays idle.
    if (LocationSpotlightRect != null && Random.Range(0, 3) > 0)
      _spawnType = MoteSpawnModes.SPOTLIGHT;

      if (MoteSpawnMode == MoteSpawnModes.RANDOM || _spawnType == MoteSpawnModes.RANDOM)
      {
        // 4 seconds matches the tweens: fade in over 1 s, fade out over 1 s starting at 3 s, and a
        // 4 s move and rotation.
        _moteTimers[aMoteIndex] = 4;

        _moteNewScaleValue = Random.Range(MinMoteScale, MaxMoteScale);

        _moteNewScale.x = _moteNewScale.y = _moteNewScale.z = _moteNewScaleValue;

        Motes[aMoteIndex].localScale = _moteNewScale;

        _moteNewPosition.x = Random.Range(_moteMinPosition.x, _moteMaxPosition.x);
        _moteNewPosition.y = Random.Range(_moteMinPosition.y, _moteMaxPosition.y);

        Motes[aMoteIndex].localPosition = _moteNewPosition;

        // The drift target lies within ±300 in x and ±200 in y of the start, scaled by
        // MotionMultiplier.
        _moteNewPosition.x += Random.Range(-300f * MotionMultiplier, 300f * MotionMultiplier);
        _moteNewPosition.y += Random.Range(-200f * MotionMultiplier, 200f * MotionMultiplier);

        LeanTween.alpha(Motes[aMoteIndex], Random.Range(MinMoteBrightness, MaxMoteBrightness), 1);
        LeanTween.alpha(Motes[aMoteIndex], 0, 1).setDelay(3);

        LeanTween.moveLocal(Motes[aMoteIndex].gameObject, _moteNewPosition, 4);

        // Rotates 60–120 degrees about z, in a randomly chosen direction.
        LeanTween.rotateAroundLocal(Motes[aMoteIndex], _moteRotationVector, Random.Range(60f, 120f) * (Random.Range(0, 2) == 0 ? -1 : 1), 4);
      }
      else if(MoteSpawnMode == MoteSpawnModes.HOTSPOTS || _spawnType == MoteSpawnModes.HOTSPOTS)
      {
        _moteTimers[aMoteIndex] = 6;

        _moteNewScaleValue = Random.Range(MinMoteScale / 10, MaxMoteScale / 10);

        _moteNewScale.x = _moteNewScale.y = _moteNewScale.z = _moteNewScaleValue;

        Motes[aMoteIndex].localScale = _moteNewScale;

        int _hotspotIndex = Random.Range(0, Hotspots.Count);

        // Starts at a random point within radius 200 × MotionMultiplier of the hotspot and moves
        // to the point mirrored through its centre. Example: hotspot (100,50) with offset (30,-20)
        // starts at (130,30) and ends at (70,70).
        _hotspotSpawnPoint = Random.insideUnitCircle * (200 * MotionMultiplier);

        _moteNewPosition = Hotspots[_hotspotIndex].localPosition + (Vector3)_hotspotSpawnPoint;

        Motes[aMoteIndex].localPosition = _moteNewPosition;

        _moteNewPosition.x = Hotspots[_hotspotIndex].localPosition.x + (_hotspotSpawnPoint.x * -1);
        _moteNewPosition.y = Hotspots[_hotspotIndex].localPosition.y + (_hotspotSpawnPoint.y * -1);

        // Fades up to MaxMoteBrightness over 3 s, and a fade to 0 over 3 s starts at 2 s, within
        // the 6 s busy time.
        LeanTween.alpha(Motes[aMoteIndex], MaxMoteBrightness, 3);
        LeanTween.alpha(Motes[aMoteIndex], 0, 3).setDelay(2);

        LeanTween.moveLocal(Motes[aMoteIndex].gameObject, _moteNewPosition, 6);
      }
      else if (_spawnType == MoteSpawnModes.SPOTLIGHT)
      {
        _moteTimers[aMoteIndex] = 2;

        // Tiny motes; for example, MinMoteScale 0.7 gives a scale between 0.05 and 0.07.
        _moteNewScaleValue = Random.Range(MinMoteScale / 14, MinMoteScale / 10);

        _moteNewScale.x = _moteNewScale.y = _moteNewScale.z = _moteNewScaleValue;

        Motes[aMoteIndex].localScale = _moteNewScale;

        // Sets the position in the spotlight's local space, then reparents while keeping the world
        // position, so localPosition is now relative to this transform.
        Motes[aMoteIndex].SetParent(LocationSpotlightRect, false);

        _moteNewPosition.x = Random.Range(-200f * MotionMultiplier, 200f * MotionMultiplier);
        _moteNewPosition.y = Random.Range(-100f * MotionMultiplier, 300f * MotionMultiplier);

        Motes[aMoteIndex].localPosition = _moteNewPosition;
        Motes[aMoteIndex].SetParent(this.transform, true);

        _moteNewPosition.x = Motes[aMoteIndex].localPosition.x + Random.Range(-100f, 100f);
        _moteNewPosition.y = Motes[aMoteIndex].localPosition.y + Random.Range(-200f, 200f);

        // Spotlight motes use double brightness and a 2 s life.
        LeanTween.alpha(Motes[aMoteIndex], Random.Range(MinMoteBrightness * 2, MaxMoteBrightness * 2), 1);
        LeanTween.alpha(Motes[aMoteIndex], 0, 1).setDelay(1);

        LeanTween.moveLocal(Motes[aMoteIndex].gameObject, _moteNewPosition, 2);

        LeanTween.rotateAroundLocal(Motes[aMoteIndex], _moteRotationVector, Random.Range(60f, 120f) * (Random.Range(0, 2) == 0 ? -1 : 1), 2);
      }
    
    }

  private void HandleStateChanged(string aOldState, string aNewState)
  {
    // Lobby-to-game stops new spawns; game-to-lobby resumes them. Motes already in flight finish
    // either way.
    if (aOldState == StateEngine.LOBBY && aNewState == StateEngine.GAME)
      _hibernateEffect = true;
    else if (aOldState == StateEngine.GAME && aNewState == StateEngine.LOBBY)
      _hibernateEffect = false;
  }

  void Init()
  {
    // Iterates backwards so RemoveAt never shifts an entry that has not been visited yet.
    for (int i = Motes.Count - 1; i >= 0; i--)
    {
      // Remove null entries or ones without an image component

      if (Motes[i] == null)
      {
        if (PrintDebug)
          Debug.Log("DustMoteFX::Init: Motes list entry " + i + " is empty, removing");

        Motes.RemoveAt(i);
      }
      else if (Motes[i].GetComponent<Image>() == null)
      {
        if (PrintDebug)
          Debug.Log("DustMoteFX::Init: Motes list entry " + i + " does not contain an Image component, removing");

        Motes.RemoveAt(i);
      }
      else
      {
        Motes[i].GetComponent<Image>().color = _invisibleColor;

        // The box starts at zero, so it always contains the origin. Example: motes at x 50 and 200
        // give a range of 0 to 200.
        _moteMinPosition.x = Mathf.Min(_moteMinPosition.x, Motes[i].localPosition.x);
        _moteMinPosition.y = Mathf.Min(_moteMinPosition.y, Motes[i].localPosition.y);
        _moteMaxPosition.x = Mathf.Max(_moteMaxPosition.x, Motes[i].localPosition.x);
        _moteMaxPosition.y = Mathf.Max(_moteMaxPosition.y, Motes[i].localPosition.y);
      }
    }

    // With no motes left, neither the coroutine nor the state subscription is started.
    if (Motes.Count == 0)
    {
      if (PrintDebug)
        Debug.Log("DustMoteFX::Init: no motes to animate, aborting effect");

      return;
    }

    if (PrintDebug)
      Debug.Log("DustMoteFX::Init: mote min coordinates: " + _moteMinPosition + ", max coordinates: " + _moteMaxPosition);

    // Hotspot styles need at least one hotspot, so the mode falls back to RANDOM.
    if (MoteSpawnMode == MoteSpawnModes.HOTSPOTS || MoteSpawnMode == MoteSpawnModes.BOTHABOVE)
    {
      if (Hotspots.Count == 0)
      {
        MoteSpawnMode = MoteSpawnModes.RANDOM;
      }
    }

    MoteRoutine = MoteLoop();
    StartCoroutine(MoteRoutine);

    StateEngine.StateChanged += HandleStateChanged;
  }

  void OnDestroy()
  {
    StateEngine.StateChanged -= HandleStateChanged;
  }
}
