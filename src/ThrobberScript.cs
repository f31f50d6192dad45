/*
 * Spinning loading indicator: Update turns the rect about 100 degrees per second, and
 * ToggleThrobber fades the group's alpha to 1 or 0 over 0.5 seconds.
 */
using UnityEngine;

public class ThrobberScript : MonoBehaviour
{
    [Header("References")]

    public RectTransform ThrobberRect;
    public CanvasGroup ThrobberGroup;

    #region NONSERIALIZED

    bool _active = false;

    #endregion

    #region MainMethods

    void Update()
    {
        if (!this.gameObject.activeSelf)
            return;

        ThrobberRect.Rotate(Vector3.back, Time.deltaTime * 100);
    }

    #endregion

    #region Throbber

    public void ToggleThrobber(bool aEnable)
    {
        _active = aEnable;

        // Activation comes before the fade so a fade-in is visible; deactivation waits for the
        // completion callback.
        if (_active)
            this.gameObject.SetActive(true);

        // Cancelling stops a running fade so two tweens never write alpha at once.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, FadeThrobber, ThrobberGroup.alpha, _active ? 1 : 0, 0.5f).setOnComplete(HideThrobber);
    }

    void FadeThrobber(float aAlpha)
    {
        ThrobberGroup.alpha = aAlpha;
    }

    void HideThrobber()
    {
        this.gameObject.SetActive(_active);
    }

    #endregion

}
