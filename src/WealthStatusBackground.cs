/// <summary>
/// Can be assigned to a UI Element to update its content to the correct Wealth-Status-Background-Sprite
/// </summary>

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Looks up the Image lazily so Init works even if called before this object's Awake.
/// </summary>
public class WealthStatusBackground : MonoBehaviour
{
    [Header("References")]
    /// <summary>
    /// Sprite that will be used if the given Wealth-Status-Level can't be found in the WealthStatusBackgroundList
    /// </summary>
    public Sprite DefaultBackground;
    /// <summary>
    /// The list that contains all Wealth-Status-Background-Sprites and which Sprite uses which Wealth-Status-Level
    /// </summary>
    public WealthStatusBackgroundList BackgroundList;

    /// <summary>
    /// The UI Image Component that displays the background content
    /// </summary>
    private Image _backgroundImage;

    /// <summary>
    /// Tries to load the correct Wealth-Status-Background-Sprite for the given Index and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    private void UpdateContent(int aWealthIndex)
    {
        if (_backgroundImage == null)
        {
            _backgroundImage = GetComponent<Image>();
        }

        // A missing list, negative index or missing Image falls back to the default sprite, when
        // one exists; an index too large for the list is not checked here.
        if (BackgroundList == null || aWealthIndex < 0 || _backgroundImage == null)
        {
            if (_backgroundImage != null && DefaultBackground != null)
            {
                _backgroundImage.sprite = DefaultBackground;
            }
            return;
        }

        _backgroundImage.sprite = BackgroundList.GetBackgroundByIndex(aWealthIndex);
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Background-Sprite for the given Wealth-Status wealth value 
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealth">The users current wealth</param>
    public void Init(long aWealth = -1)
    {
        // The default of -1 is passed to GetWealthIndex as is; no early return guards it.
        UpdateContent(PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aWealth));
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Background-Sprite for the given Wealth-Status-Level as Index
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    public void Init (int aWealthIndex = -1)
    {
        UpdateContent(aWealthIndex);
    }
}
