/*
 * Moves the left and right horizontal edges of this RectTransform inward to make room for open
 * sidebars. Init stores the current offsets, applies the current sidebar state at once and
 * subscribes to sidebar changes. Later changes tween both edges over 0.5 s, except in the lobby,
 * where they jump.
 */
using SELRANEX;
using UnityEngine;
using Debug = SELRANEX.Debug;

public class OwnPlayerView : MonoBehaviour {

    private RectTransform _rect;
    private bool _initialized = false;
    private Vector2 _navigationBottomLeftCorner = new Vector2(0,0);
    private Vector2 _navigationTopRightCorner = new Vector2(0,1);

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Left open shifts the left edge right by SidebarOpenShift, right open shifts the right edge
    /// left by the same amount, and both shifts both edges; any other state returns both to 0.
    /// </summary>
    private void HandleOnSidebarOpenStateChanged(SidebarUIController.SidebarOpenStates aSidebarOpenState)
    {
        float x_coordinate_left = 0.0f;
        float x_coordinate_right = 0.0f;
        if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT) {
            x_coordinate_left = SidebarUIController.SidebarOpenShift;
            x_coordinate_right = 0.0f;
        } else if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT) {
            x_coordinate_left = 0.0f;
            x_coordinate_right = SidebarUIController.SidebarOpenShift * (-1);
        } else if (aSidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH) {
            x_coordinate_left = SidebarUIController.SidebarOpenShift;
            x_coordinate_right = SidebarUIController.SidebarOpenShift * (-1);
        }

        // Cancels running tweens on this object so a new change does not compete with an
        // unfinished one.
        LeanTween.cancel(this.gameObject);
        if (!_initialized || StateEngine.CurrentState == StateEngine.LOBBY)
        {
            this.MoveNavigationLeftEdge(x_coordinate_left);
            this.MoveNavigationRightEdge(x_coordinate_right);
        }
        else
        {
            // Tweens start from the last x written by the move methods, so an interrupted tween
            // continues from where it stopped.
            LeanTween.value(this.gameObject, this.MoveNavigationLeftEdge, _navigationBottomLeftCorner.x, x_coordinate_left, 0.5f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.value(this.gameObject, this.MoveNavigationRightEdge, _navigationTopRightCorner.x, x_coordinate_right, 0.5f).setEase(LeanTweenType.easeOutQuad);
        }
    }

    /// <summary>
    /// Copies the current offsetMin so only x changes and y stays, and keeps the result as the next
    /// tween start.
    /// </summary>
    private void MoveNavigationLeftEdge(float aCoordinateX)
    {
        _navigationBottomLeftCorner = _rect.offsetMin;
        _navigationBottomLeftCorner.x = aCoordinateX;
        _rect.offsetMin = _navigationBottomLeftCorner;
    }

    private void MoveNavigationRightEdge(float aCoordinateX)
    {
        _navigationTopRightCorner = _rect.offsetMax;
        _navigationTopRightCorner.x = aCoordinateX;
        _rect.offsetMax = _navigationTopRightCorner;
    }

    /// <summary>
    /// Must run before any sidebar event, because the move methods use _rect.
    /// </summary>
    private void Init()
    {
        Debug.Log("OwnPlayerView::Init", Debug.cat.Normal);
        _rect = GetComponent<RectTransform>();
        _navigationBottomLeftCorner = _rect.offsetMin;
        _navigationTopRightCorner = _rect.offsetMax;

        HandleOnSidebarOpenStateChanged(SidebarUIController.SidebarOpenState);

        UIEventManager.Instance.OnSidebarOpenCloseChanging += HandleOnSidebarOpenStateChanged;

        _initialized = true;
    }

    private void OnDestroy()
    {
        UIEventManager.Instance.OnSidebarOpenCloseChanging -= HandleOnSidebarOpenStateChanged;
    }
}
