/*
 * Tweens the color of a button's label to follow the button's pointer and interactable states,
 * taking 0.1 seconds per change. The pointer handlers track whether the button is held and pick
 * the pressed, highlighted or normal color. Update polls the Selectable each frame and acts only
 * when its interactable state flips. Each color comes from the inspector fields, or, when
 * UseButtonColors is set, from the Selectable's own color block cached in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTextHighlighter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public Color DisabledColor = new Color(1f, 1f, 1f, 1f);
    public Color HighlightedColor = new Color(1f, 1f, 1f, 1f);
    public Color NormalColor = new Color(1f, 1f, 1f, 1f);
    public Color PressedColor = new Color(1f, 1f, 1f, 1f);
    public RectTransform Text;
    public bool UseButtonColors;
    /// <summary>
    /// ColorBlock is a struct, so this is a snapshot taken in Start; later edits to the
    /// Selectable's colors are not seen here.
    /// </summary>
    private ColorBlock cb;
    private bool IsDisabled;
    private bool IsPressed;

    public void Start()
    {
        cb = GetComponent<Selectable>().colors;
    }

    private void Update()
    {
        // Returns while the cached state matches: for example, IsDisabled false with an
        // interactable button gives false != true, which is true. The code below runs only on a
        // change, such as the button becoming non-interactable while IsDisabled is still false.
        if (IsDisabled != GetComponent<Selectable>().IsInteractable())
            return;

        IsDisabled = !GetComponent<Selectable>().IsInteractable();

        if (IsDisabled)
        {
            if (UseButtonColors)
            {
                LeanTween.textColor(Text, cb.disabledColor, .1f);
            }
            else
            {
                LeanTween.textColor(Text, DisabledColor, .1f);
            }
        }
        else if (UseButtonColors)
        {
            LeanTween.textColor(Text, cb.normalColor, .1f);
        }
        else
        {
            LeanTween.textColor(Text, NormalColor, .1f);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Pointer events are ignored while disabled, so IsPressed keeps its last value until the
        // button is interactable again.
        if (IsDisabled)
            return;

        if (UseButtonColors)
        {
            if (IsPressed)
            {
                LeanTween.textColor(Text, cb.pressedColor, .1f);
            }
            else
            {
                LeanTween.textColor(Text, cb.highlightedColor, .1f);
            }
        }
        else
        {
            if (IsPressed)
            {
                LeanTween.textColor(Text, PressedColor, .1f);
            }
            else
            {
                LeanTween.textColor(Text, HighlightedColor, .1f);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (IsDisabled)
            return;

        // Leaving while still held drops back to the highlighted color rather than normal, and
        // re-entering while held restores the pressed color.
        if (UseButtonColors)
        {
            if (IsPressed)
            {
                LeanTween.textColor(Text, cb.highlightedColor, .1f);
            }
            else
            {
                LeanTween.textColor(Text, cb.normalColor, .1f);
            }
        }
        else
        {
            if (IsPressed)
            {
                LeanTween.textColor(Text, HighlightedColor, .1f);
            }
            else
            {
                LeanTween.textColor(Text, NormalColor, .1f);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsDisabled)
            return;

        IsPressed = true;
        if (UseButtonColors)
        {
            LeanTween.textColor(Text, cb.pressedColor, .1f);
        }
        else
        {
            LeanTween.textColor(Text, PressedColor, .1f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (IsDisabled)
            return;

        // Release always returns to the normal color, even if the pointer is still over the
        // button.
        IsPressed = false;
        if (UseButtonColors)
        {
            LeanTween.textColor(Text, cb.normalColor, .1f);
        }
        else
        {
            LeanTween.textColor(Text, NormalColor, .1f);
        }
    }
}
