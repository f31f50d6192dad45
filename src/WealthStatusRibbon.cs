/// <summary>
/// Can be assigned to a UI Element to update its content to the correct Wealth-Status-Ribbon-Sprite
/// </summary>

using UnityEngine;
using UnityEngine.UI;

public class WealthStatusRibbon : MonoBehaviour
{
    [Header("References")]
    /// <summary>
    /// Sprite that will be used if the given Wealth-Status-Level can't be found in the WealthStatusRibbonList
    /// </summary>
    public Sprite DefaultRibbon;
    /// <summary>
    /// The list that contains all Wealth-Status-Ribbon-Sprites and which Sprite uses which Wealth-Status-Level
    /// </summary>
    public WealthStatusRibbonList RibbonList;

    /// <summary>
    /// The UI Image Component that displays the ribbon content
    /// </summary>
    private Image _ribbonImage;

    /// <summary>
    /// Tries to load the correct Wealth-Status-Ribbon-Sprite for the given Index and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    private void UpdateContent(int aWealthIndex)
    {
        if (_ribbonImage == null)
        {
            _ribbonImage = GetComponent<Image>();
        }

        // An unknown level shows the default ribbon if one is set; otherwise the current sprite is
        // kept.
        if (RibbonList == null || aWealthIndex < 0 || _ribbonImage == null)
        {
            if (_ribbonImage != null && DefaultRibbon != null)
            {
                _ribbonImage.sprite = DefaultRibbon;
            }
            return;
        }

        _ribbonImage.sprite = RibbonList.GetRibbonByIndex(aWealthIndex);
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Ribbon-Sprite for the given Wealth-Status wealth value 
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealth">The users current wealth</param>
    public void InitWithWealth(long aWealth)
    {
        UpdateContent(PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aWealth));
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Ribbon-Sprite for the given Wealth-Status-Level as Index
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    public void InitWithIndex(int aWealthIndex = -1)
    {
        UpdateContent(aWealthIndex);
    }

}
