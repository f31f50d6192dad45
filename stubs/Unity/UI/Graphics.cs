// Stand-in for UnityEngine.UI graphics (Graphic, Text, Image, RawImage, Shadow, GraphicRaycaster): they hold what the scripts set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        private Sprite _overrideSprite;
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return _overrideSprite != null ? _overrideSprite : sprite; } set { _overrideSprite = value; } }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
        /// <summary>
        /// Preferred sizes are the sprite's raw pixel rect here; Unity scales them by the sprite's
        /// pixels per unit against the canvas reference.
        /// </summary>
        public virtual float preferredWidth { get { return overrideSprite == null ? 0f : overrideSprite.rect.width; } }
        public virtual float preferredHeight { get { return overrideSprite == null ? 0f : overrideSprite.rect.height; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Shadow : UIBehaviour
    {
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
