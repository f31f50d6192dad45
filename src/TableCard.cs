using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card on the table or in a seat's hand. The prefab lies face down (180 degrees on x); the
/// face shows the card's sprite from CardSprites.
/// </summary>
public class TableCard : MonoBehaviour
{
    public CardSpriteReference CardSprites;
    public Image CardFace;
    public Color HighlightColor = Color.white;
    public Color DimColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private Card _card;

    public void SetCard(Card aCard)
    {
        _card = aCard;
        CardFace.sprite = CardSprites.GetSprite(aCard);
    }

    public Card GetCard()
    {
        return _card;
    }

    /// <summary>
    /// Turns the card face down again.
    /// </summary>
    public void HideCard()
    {
        LeanTween.rotateLocal(gameObject, new Vector3(180, 0, 0), 0.2f);
    }

    public void HighlightCard()
    {
        CardFace.color = HighlightColor;
        transform.localScale = Vector3.one * 110;
    }

    public void DimCard()
    {
        CardFace.color = DimColor;
        transform.localScale = Vector3.one * 100;
    }

    public void ResetHighlightAndDim()
    {
        CardFace.color = Color.white;
        transform.localScale = Vector3.one * 100;
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        LeanTween.cancel(gameObject);
        _card = null;
        CardFace.sprite = null;
        transform.localEulerAngles = new Vector3(180, 0, 0);
        ResetHighlightAndDim();
    }
}
