/*
 * Drives the table's fortune display through an Animator and LeanTween. The spawn coroutine clears
 * FortuneHolder, parents the new fortune object under it and fills in its title and value text. A
 * later win or split coroutine then takes the holder's first child: a win flies it to a target and
 * destroys it, and a split brightens its materials while the split animation plays and then
 * destroys it. Both warn and stop when the holder is empty, so they rely on a spawn having run
 * first. Animator bool parameters carry the visible, win and split states, and ResetView clears
 * all four.
 */
using System.Collections;
using System.Collections.Generic;
using SELRANEX;
using UnityEngine;
using UnityEngine.UI;

using DarkTonic.MasterAudio;
using TMPro;
using Debug = SELRANEX.Debug;

public class TableFortuneView : MonoBehaviour
{
  public const float FORTUNE_WIN_ANIMATION_LENGTH = 10;
  public const float FORTUNE_SPLIT_ANIMATION_LENGTH = 5;

  [Header("Settings")]
  public float FortuneWinTweenLength;
  public AnimationCurve FortuneWinTweenAnimationCurve;
  public Vector3 FortuneWinTweenFinalScale;
  public Vector3 FortuneWinTweenExtraRotation;
  public float FortuneBrightnessValue;

  [Header("References")]
  public Transform FortuneHolder;
  public GameObject FakeFortunePrefab;
  public Transform FortuneWinTarget;
  public TextMeshProUGUI FortuneTitleText;
  public TextMeshProUGUI FortuneValueText;
  public ParticleSystem FortuneSplitParticles;

  private Animator _animator;
  /// <summary>
  /// Loop flag for ChangeFortuneBrightness. The split coroutine sets it before starting that loop
  /// and clears it once the split animation ends.
  /// </summary>
  private bool _updateFortuneBrightness;
  /// <summary>
  /// Filled by TriggerSplitCoroutine and read every frame by ChangeFortuneBrightness, so these two
  /// coroutines share it.
  /// </summary>
  private List<Material> _fortuneMaterials = new List<Material>();

  void Start()
  {
    _animator = GetComponent<Animator>();
  }

  public void TriggerSplitParticleEffect()
  {
    FortuneSplitParticles.Play();
  }

  public IEnumerator TriggerSpawnCoroutine(GameObject fortuneGo, bool aPlayWithoutAnimation, string aFortuneName, long aFortuneValue)
  {
    MasterAudio.PlaySoundAndForget(AudioBank.Instance.FortuneSpawn);

    Debug.LogTrace("TriggerSpawnCoroutine");

    // Removing old children keeps child 0 as the current fortune, which the win and split
    // coroutines read.
    PokerMisc.DeleteChildren(FortuneHolder);

    FortuneTitleText.text = aFortuneName;
    FortuneValueText.text = PokerMisc.FormatChipAmountWithDollarSign(aFortuneValue);

    if (fortuneGo != null)
    {
      // With worldPositionStays false, the fortune keeps its local transform values and is placed
      // relative to the holder.
      fortuneGo.transform.SetParent(FortuneHolder, false);
    }
    else
    {
      Debug.LogWarningFormat("null passed as fortune, not showing any fortune in fortune spawn animation");
    }

    // Both win flags are cleared so that only FortuneVisible is set when the spawn begins.
    _animator.SetBool("FortuneWinOwn", false);
    _animator.SetBool("FortuneWinOther", false);
    _animator.SetBool("FortuneVisible", true);

    if (aPlayWithoutAnimation)
    {
      // Normalized time 1 jumps straight to the end of the spawn animation.
      _animator.Play("FortuneSpawnAnimation", 0, 1f); // this is to force the animation to not introduce a freeze on spawn
    }
    else
    {
      yield return StartCoroutine(PokerMisc.WaitForAnimationToFinish(_animator, "FortuneSpawnAnimation"));
    }

    Debug.LogTrace(" - fortune effect finished");
  }

  public IEnumerator TriggerWinCoroutine(Transform aFortuneWinTarget, bool aOwnWin)
  {
    // Overwrites the serialized target, so TriggerFakeWin afterwards reuses the last passed
    // target.
    FortuneWinTarget = aFortuneWinTarget;

    Debug.LogTrace("TriggerWinCoroutine");

    _animator.SetBool("FortuneWinOwn", aOwnWin);
    _animator.SetBool("FortuneWinOther", !aOwnWin);

    yield return StartCoroutine(PokerMisc.WaitForAnimationToFinish(_animator, aOwnWin ? "WinFortuneOwnAnimation" : "WinFortuneOtherAnimation"));

    if (FortuneHolder.childCount == 0)
    {
      UnityEngine.Debug.LogWarning("Fortune holder is empty, can't play tween animation");
      yield break;
    }
    var fortuneGO = FortuneHolder.GetChild(0).gameObject;
    // Unparenting lets the tweens move the object in world space, apart from the animated holder.
    fortuneGO.transform.parent = null;

    var finished = false;
    // All three tweens share one length and one curve. Only the move sets finished, so the wait
    // below ends when the move completes.
    LeanTween
        .move(fortuneGO, FortuneWinTarget.position, FortuneWinTweenLength)
        .setEase(FortuneWinTweenAnimationCurve)
        .setOnComplete(() => { finished = true; });
    LeanTween
        .scale(fortuneGO, FortuneWinTweenFinalScale, FortuneWinTweenLength)
        .setEase(FortuneWinTweenAnimationCurve);
    LeanTween
        .rotateLocal(fortuneGO, fortuneGO.transform.localEulerAngles + FortuneWinTweenExtraRotation, FortuneWinTweenLength)
        .setEase(FortuneWinTweenAnimationCurve);

    while (!finished)
    {
      // Yields one frame per check until the move tween completes.
      yield return 0;
    }

    Destroy(fortuneGO);

    Debug.LogTrace(" - fortune win finished");
  }

  public IEnumerator TriggerSplitCoroutine()
  {
    Debug.LogTrace("TriggerSplitCoroutine");

    GameObject _fortuneGO;
    if (FortuneHolder.childCount > 0)
    {
      _fortuneGO = FortuneHolder.GetChild(0).gameObject;

      var _meshRenderers = _fortuneGO.GetComponentsInChildren<MeshRenderer>();
      _fortuneMaterials.Clear();
      for (int _meshIndex = 0; _meshIndex < _meshRenderers.Length; _meshIndex++)
      {
        // Renderer.material gives each renderer its own material instance, so brightness changes
        // affect only this fortune.
        _fortuneMaterials.Add(_meshRenderers[_meshIndex].material);
      }
    }
    else
    {
      UnityEngine.Debug.LogWarning("Fortune holder is empty, can't play tween animation");
      yield break;
    }

    _animator.SetBool("FortuneSplit", true);

    _updateFortuneBrightness = true;
    // Started without waiting, so it runs alongside the split animation until the flag is cleared.
    StartCoroutine(ChangeFortuneBrightness());

    yield return StartCoroutine(PokerMisc.WaitForAnimationToFinish(_animator, "FortuneSplitAnimation"));

    _updateFortuneBrightness = false;
    Destroy(_fortuneGO);

    Debug.LogTrace(" - fortune split finished");
  }

  private IEnumerator ChangeFortuneBrightness()
  {
    while (_updateFortuneBrightness)
    {
      if (_fortuneMaterials.Count == 0)
      {
        // With no materials, the flag is cleared and continue re-tests the loop condition, ending
        // it without a yield.
        _updateFortuneBrightness = false;
        continue;
      }

      for (int _materialIndex = 0; _materialIndex < _fortuneMaterials.Count; _materialIndex++)
      {
        // Written every frame and clamped to 0..1, so a setting of 1.5 is applied as 1.
        _fortuneMaterials[_materialIndex].SetFloat("WhiteAmount", Mathf.Clamp(FortuneBrightnessValue, 0f, 1f));
      }

      yield return null;
    }
  }

  #region Debug

  [ContextMenu("TriggerFakeSpawn")]
  void TriggerFakeSpawn()
  {
    // Editor-only test path that spawns the prefab with the full spawn animation.
    var spawnObject = Instantiate(FakeFortunePrefab);
    StartCoroutine(TriggerSpawnCoroutine(spawnObject, false, "Very Long Fortune Name", 123454321));
  }

  [ContextMenu("TriggerFakeWin")]
  void TriggerFakeWin()
  {
    StartCoroutine(TriggerWinCoroutine(FortuneWinTarget, true));
  }

  [ContextMenu("ResetView")]
  public void ResetView()
  {
    _animator.SetBool("FortuneVisible", false);
    _animator.SetBool("FortuneWinOwn", false);
    _animator.SetBool("FortuneWinOther", false);
    _animator.SetBool("FortuneSplit", false);
  }

  #endregion
}
