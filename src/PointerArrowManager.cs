using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the display of a "ToolTip"/PointerArrow on buttons with instructions
/// </summary>
public class PointerArrowManager : MonoBehaviour
{
    public struct ArrowData
    {
        public Transform TransformToPoint;
        public ArrowPosition ArrowPosition;
        public string Text;
    }

    public enum ArrowPosition
    {
        BottomLeft,
        BottomRight,
        UpperLeft,
        UpperRight
    }

    public static PointerArrowManager Instance
    {
        get { return _instance; }
    }

    private static PointerArrowManager _instance;

    /// <summary>
    /// Path to the PointerArrow game object
    /// </summary>
    private const string POINTER_ARROW_PATH = "Common/PointerArrow/PointerArrow";

    /// <summary>
    /// The transfrom where we are currently pointing to
    /// </summary>
    private Transform _transformToPoint;
    /// <summary>
    /// The list of queued arrows
    /// </summary>
    private List<ArrowData> _queueArrows;
    /// <summary>
    /// The pointer arrow game object
    /// </summary>
    private GameObject _pointerArrow;
    /// <summary>
    /// The prefab for the pointer arrow
    /// </summary>
    private GameObject _pointerArrowPrefab;

    /// <summary>
    /// Initialize instance and arrow queue
    /// </summary>
    private void Awake()
    {
        _instance = this;

        _pointerArrowPrefab = Resources.Load(POINTER_ARROW_PATH) as GameObject;
        _transformToPoint = null;

        _queueArrows = new List<ArrowData>();
    }

    /// <summary>
    /// Shows a pointer arrow on the given position and sets it as a child of given transform
    /// </summary>
    /// <param name="aTransform">Transform where to set the arrow</param>
    /// <param name="aArrowPosition">Position of the arrow relatively to the rect of the transform</param>
    /// <param name="aArrowText">Text that will be shown at the ToolTip, set empty for no text</param>
    public void Show(Transform aTransform, ArrowPosition aArrowPosition, string aArrowText = "")
    {
        // Check if the arrow is currently shown on the transform
        if (_transformToPoint == aTransform)
            return;

        // An arrow shown on another transform is removed along with that transform's Hide listeners.
        if (_transformToPoint != null)
        {
            Destroy(_pointerArrow);
            foreach (Button oldButton in _transformToPoint.GetComponentsInChildren<Button>())
                oldButton.onClick.RemoveListener(Hide);
        }

        // Recorded before building the arrow so a second Show on the same transform returns early
        // instead of stacking a second arrow.
        _transformToPoint = aTransform;

        // Requires a RectTransform on the target; positions below are in that rect's local space,
        // starting at its centre.
        Rect rect = aTransform.GetComponent<RectTransform>().rect;

        Quaternion rotation = Quaternion.identity;
        Vector3 position = (Vector3)rect.center;
        Vector3 textLocalPosition = Vector3.zero;

        // Each case moves the arrow to the chosen corner and rotates it to point inward. Example:
        // a 200x100 rect with BottomLeft puts the arrow at centre plus (-100, -50).
        switch (aArrowPosition)
        {
            case ArrowPosition.BottomLeft:
                rotation = Quaternion.Euler(new Vector3(0, 0, -45));
                position += new Vector3(-rect.width / 2f, -rect.height / 2f, 0f);
                // Bottom arrows place their text 90 units below the arrow; upper arrows place it
                // 90 units above.
                textLocalPosition = new Vector3(0, -90, 0);
                break;

            case ArrowPosition.BottomRight:
                rotation = Quaternion.Euler(new Vector3(0, 0, 45));
                position += new Vector3(rect.width / 2f, -rect.height / 2f, 0f);
                textLocalPosition = new Vector3(0, -90, 0);
                break;

            case ArrowPosition.UpperLeft:
                rotation = Quaternion.Euler(new Vector3(0, 0, -135));
                position += new Vector3(-rect.width / 2f, rect.height / 2f, 0f);
                textLocalPosition = new Vector3(0, 90, 0);
                break;

            case ArrowPosition.UpperRight:
                rotation = Quaternion.Euler(new Vector3(0, 0, 135));
                position += new Vector3(rect.width / 2f, rect.height / 2f, 0f);
                textLocalPosition = new Vector3(0, 90, 0);
                break;
        }

        // Every button under the target hides the arrow when clicked, so clicking the pointed-at
        // control advances the queue.
        Button[] buttons = aTransform.GetComponentsInChildren<Button>();

        foreach (Button button in buttons)
        {
            button.onClick.AddListener(Hide);
        }


        // Instantiate the arrow as a child of the transform
        _pointerArrow = Instantiate(_pointerArrowPrefab, aTransform.position, Quaternion.identity, aTransform) as GameObject;
        // Set after instantiation because the computed position is relative to the parent rect,
        // not world space.
        _pointerArrow.transform.localPosition = position;
        _pointerArrow.transform.FindChild("PointerArrow").localRotation = rotation;
        _pointerArrow.transform.FindChild("Text").localPosition = textLocalPosition;
        _pointerArrow.transform.FindChild("Text").GetComponentInChildren<Text>().text = aArrowText;
        // The text child stays hidden for an empty or null hint, leaving only the arrow.
        _pointerArrow.transform.FindChild("Text").gameObject.SetActive(!string.IsNullOrEmpty(aArrowText));
    }

    /// <summary>
    /// Adds all entries to the end of the queue and shows the first; later entries appear one by
    /// one as each arrow is hidden.
    /// </summary>
    public void Show(ArrowData[] aArrowData)
    {
        foreach (ArrowData data in aArrowData)
        {
            _queueArrows.Add(data);
        }

        // If an arrow is already showing, this call replaces it and removes the old target's
        // Hide listeners.
        ShowNextArrow();
    }

    private void ShowNextArrow()
    {
        // Reached with an empty queue only when Show was given an empty array.
        if (_queueArrows.Count == 0)
        {
            SELRANEX.Debug.LogWarning("Tried to show next arrow, but arrow queue was empty.", SELRANEX.Debug.cat.UI);
            return;
        }

        ArrowData data = _queueArrows[0];

        // Shown before removal; if the entry points at the transform already shown, Show returns
        // early and the entry is dropped.
        Show(data.TransformToPoint, data.ArrowPosition, data.Text);

        _queueArrows.RemoveAt(0);
    }

    /// <summary>
    /// Hides the currently shown arrow
    /// </summary>
    public void Hide()
    {
        // Destroyed first so the arrow goes even when no target is recorded.
        Destroy(_pointerArrow);

        if (_transformToPoint == null)
            return;

        //Remove button delegates
        Button[] buttons = _transformToPoint.GetComponentsInChildren<Button>();
        foreach (Button button in buttons)
        {
            button.onClick.RemoveListener(Hide);
        }

        // Cleared before showing the next entry so the same transform can be pointed at again.
        _transformToPoint = null;

        // Chains to the next queued arrow, so a queue is walked one click at a time.
        if (_queueArrows.Count > 0)
        {
            ShowNextArrow();
        }
    }
}
