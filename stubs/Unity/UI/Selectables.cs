// Stand-in for UnityEngine.UI controls (Selectable, Button, Toggle, Slider, InputField, ScrollRect): they hold their values and raise their events as Unity does.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
                    pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
                    disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f)
                };
            }
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }

        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any click invokes onClick here, since the event data carries no button; Unity's
            // Button reacts only to a left-button click.
            if (isActiveAndEnabled && IsInteractable())
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float _minValue;
        private float _maxValue = 1f;
        private bool _wholeNumbers;
        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get { return _minValue; } set { _minValue = value; Set(_value); } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; Set(_value); } }
        public bool wholeNumbers { get { return _wholeNumbers; } set { _wholeNumbers = value; Set(_value); } }
        public virtual float value { get { return _value; } set { Set(value); } }

        private void Set(float aValue)
        {
            float newValue = Mathf.Clamp(aValue, _minValue, _maxValue);
            if (_wholeNumbers)
                newValue = Mathf.Round(newValue);
            if (_value == newValue)
                return;
            _value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Setting text raises no event here; Unity's InputField raises onValueChanged and applies
        /// its content validation and character limit.
        /// </summary>
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 _normalizedPosition;

        public bool horizontal { get; set; } = true;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>
        /// The value is only stored here and the event fires at once; Unity's ScrollRect moves its
        /// content and raises onValueChanged on its next late update.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                if (_normalizedPosition == value)
                    return;
                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
