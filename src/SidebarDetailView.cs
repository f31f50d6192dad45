/*
 * Base class for sidebar detail panels that slide between a closed and an open local position.
 * Init caches the RectTransform, computes both positions and parks the panel closed and inactive.
 * OpenCloseUI tweens from the current position for 0.5 s, and DetailViewAnimationDone deactivates
 * the panel once it is closed. Subclasses set _animationFlip before calling base Init.
 */
using SELRANEX;
using UnityEngine;

public class SidebarDetailView : MonoBehaviour
{
    // Public fields
    // Constants
    public enum SidebarDetailOpenStates
    {
        OPEN,
        CLOSED
    };

    // Query fields
    [HideInInspector] public SidebarDetailOpenStates SidebarDetailOpenState = SidebarDetailOpenStates.CLOSED;

    // Protected fields
    protected bool _detailViewAnimating;

    // Private fields
    private RectTransform _rect;
    /// <summary>
    /// Sign of the closed X offset: 1 puts the closed panel to the right, -1 to the left.
    /// </summary>
    protected float _animationFlip = 1;
    private Vector2 _detailViewOpenPosition = Vector2.zero;
    private Vector2 _detailViewClosedPosition = Vector2.zero;

    protected virtual void OpenCloseUI(SidebarDetailOpenStates aNewState)
    {
        if (SidebarDetailOpenState == aNewState)
            return;

        SidebarDetailOpenState = aNewState;
        _detailViewAnimating = true;

        // Cancelling first makes an interrupted slide restart from wherever the panel is.
        // Activating keeps the panel visible while it closes.
        LeanTween.cancel(gameObject);
        gameObject.SetActive(true);

        var lId = LeanTween.value(gameObject, AnimateDetailView, _rect.localPosition, (aNewState == SidebarDetailOpenStates.OPEN ? _detailViewOpenPosition : _detailViewClosedPosition), 0.5f).setEase(LeanTweenType.easeOutQuint).id;
        var lDescr = LeanTween.description(lId);
        if (lDescr != null)
        {
            lDescr.setOnComplete(DetailViewAnimationDone);
        }
    }

    protected void AnimateDetailView(Vector2 aPosition)
    {
        _rect.localPosition = aPosition;
    }

    protected virtual void DetailViewAnimationDone()
    {
        _detailViewAnimating = false;

        // Deactivate gameObject
        if (SidebarDetailOpenState == SidebarDetailOpenStates.CLOSED)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void Init()
    {
        // Initialize view
        _rect = GetComponent<RectTransform>();

        // Only WEBGL and TABLET get an offset closed position; elsewhere it stays at zero.
        if (MasterUIController.Device == MasterUIController.Devices.WEBGL || 
            MasterUIController.Device == MasterUIController.Devices.TABLET)
        {
            // Example: with SidebarWidth 300 the closed X is 368 times the flip.
            _detailViewClosedPosition = new Vector2((SidebarUIController.SidebarWidth + 68) * _animationFlip, _rect.localPosition.y);
            _rect.sizeDelta = new Vector2(SidebarUIController.SidebarWidth, _rect.sizeDelta.y);
        }

        _detailViewOpenPosition = new Vector2(0, _rect.localPosition.y);

        _rect.localPosition = _detailViewClosedPosition;
        gameObject.SetActive(false);
    }
}
