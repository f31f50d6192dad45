using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Raise amount slider of the local player. The slider runs from 0 to 1 over MinRaiseAmount to
/// MaxRaiseAmount; a ring fill counts the turn time down.
/// </summary>
public class RaiseSliderView : MonoBehaviour
{
    [Header("UI Elements")]
    public Slider RaiseSlider;
    public RaiseAmount RaiseAmountText;
    public Image TurnTimeFill;
    public CanvasGroup SliderCanvasGroup;

    [Header("Settings")]
    public long MinRaiseAmount;
    public long MaxRaiseAmount;
    public bool IsInteractable;

    public event PokerDelegates.VoidHandler ValueChangedEvent;

    private bool _raiseSliderTouched;
    private bool _settingValue;
    private Coroutine _turnCountdownCoroutine;

    /// <summary>
    /// True once the player has moved the slider in this turn.
    /// </summary>
    public bool RaiseSliderTouched
    {
        get { return _raiseSliderTouched; }
    }

    public long Value
    {
        get { return MinRaiseAmount + (long)((MaxRaiseAmount - MinRaiseAmount) * RaiseSlider.value); }
    }

    void Start()
    {
        RaiseSlider.onValueChanged.AddListener(HandleSliderValueChanged);
    }

    private void HandleSliderValueChanged(float aValue)
    {
        // Values set from code are not the player's touch.
        if (_settingValue || !IsInteractable)
        {
            return;
        }

        _raiseSliderTouched = true;
        RaiseAmountText.textUpdate(Value);

        if (ValueChangedEvent != null)
        {
            ValueChangedEvent();
        }
    }

    public void StartTurnCountdown(float aSeconds)
    {
        StopTurnCountdown();
        _turnCountdownCoroutine = StartCoroutine(TurnCountdown(aSeconds));
    }

    private void StopTurnCountdown()
    {
        if (_turnCountdownCoroutine != null)
        {
            StopCoroutine(_turnCountdownCoroutine);
            _turnCountdownCoroutine = null;
        }
        TurnTimeFill.fillAmount = 0f;
    }

    IEnumerator TurnCountdown(float aSeconds)
    {
        float timeLeft = aSeconds;
        while (timeLeft > 0)
        {
            TurnTimeFill.fillAmount = timeLeft / aSeconds;
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        TurnTimeFill.fillAmount = 0f;
        _turnCountdownCoroutine = null;
    }

    public void ResetRaiseSliderValue()
    {
        _settingValue = true;
        RaiseSlider.value = 0f;
        _settingValue = false;
        _raiseSliderTouched = false;
        RaiseAmountText.textUpdate(MinRaiseAmount);
    }

    /// <summary>
    /// A slider that cannot be used is shown faded.
    /// </summary>
    public void MakeVisuallyActive(bool aActive)
    {
        SliderCanvasGroup.alpha = aActive ? 1f : 0.5f;
    }

    [ContextMenu("UpdateLayout")]
    public void UpdateLayout()
    {
        RaiseSlider.interactable = IsInteractable;
    }

    [ContextMenu("ResetLayout")]
    public void ResetLayout()
    {
        StopTurnCountdown();
        MinRaiseAmount = 0;
        MaxRaiseAmount = 0;
        IsInteractable = false;
        ResetRaiseSliderValue();
        MakeVisuallyActive(false);
        UpdateLayout();
    }
}
