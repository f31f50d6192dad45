/// <summary>
/// Can be assigned to a UI Element to update its content to the correct Wealth-Status-Title-Sprite
/// </summary>

using UnityEngine;
using UnityEngine.UI;

public class WealthStatusTitle : MonoBehaviour
{
    [Header("References")]
    /// <summary>
    /// Sprite that will be used if the given Wealth-Status-Level can't be found in the WealthStatusTitleList
    /// </summary>
    public Sprite DefaultTitle;
    /// <summary>
    /// The list that contains all Wealth-Status-Title-Sprites and which Sprite uses which Wealth-Status-Level
    /// </summary>
    public WealthStatusTitleList TitleList;

    /// <summary>
    /// The UI Image Component that displays the title content
    /// </summary>
    private Image _titleImage;

    /// <summary>
    /// Tries to load the correct Wealth-Status-Title-Sprite for the given Index and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    private void UpdateContent(int aWealthIndex)
    {
        if (_titleImage == null)
        {
            _titleImage = GetComponent<Image>();
        }

        // Falls back to the default title for a negative index or missing list.
        if (TitleList == null || aWealthIndex < 0 || _titleImage == null)
        {
            if (_titleImage != null && DefaultTitle != null)
            {
                _titleImage.sprite = DefaultTitle;
            }
            return;
        }

        _titleImage.sprite = TitleList.GetTitleByIndex(aWealthIndex);
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Title-Sprite for the given Wealth-Status wealth value 
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealth">The users current wealth</param>
    public void Init(long aWealth = -1)
    {
        UpdateContent(PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aWealth));
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Title-Sprite for the given Wealth-Status-Level as Index
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    public void Init(int aWealthIndex = -1)
    {
        UpdateContent(aWealthIndex);
    }
}
