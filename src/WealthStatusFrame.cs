/// <summary>
/// Can be assigned to a UI Element to update its content to the correct Wealth-Status-Frame-Sprite
/// </summary>

using UnityEngine;
using UnityEngine.UI;

public class WealthStatusFrame : MonoBehaviour
{
    [Header("References")]
    /// <summary>
    /// Sprite that will be used if the given Wealth-Status-Level can't be found in the WealthStatusFrameList
    /// </summary>
    public Sprite DefaultFrame;
    /// <summary>
    /// The list that contains all Wealth-Status-Frame-Sprites and which Sprite uses which Wealth-Status-Level
    /// </summary>
    public WealthStatusFrameList FrameList;

    /// <summary>
    /// The UI Image Component that displays the frame content
    /// </summary>
    private Image _frameImage;

    /// <summary>
    /// Tries to load the correct Wealth-Status-Frame-Sprite for the given Index and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    private void UpdateContent(int aWealthIndex, int aStarIndex = 1)
    {
        if (_frameImage == null)
        {
            _frameImage = GetComponent<Image>();
        }

        // The star index is not checked; only the wealth index and references select the fallback.
        if (FrameList == null || aWealthIndex < 0 || _frameImage == null)
        {
            if (_frameImage != null && DefaultFrame != null)
            {
                _frameImage.sprite = DefaultFrame;
            }
            return;
        }

        _frameImage.sprite = FrameList.GetFrameByIndex(aWealthIndex, aStarIndex);
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Frame-Sprite for the given Wealth-Status wealth value 
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealth">The users current wealth</param>
    public void InitWithWealth(long aWealth)
    {
        // Both lookups use the same wealth value so frame and star level agree.
        UpdateContent(PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aWealth), PokerIQLogic.Instance.FortuneModel.GetWealthStarIndex(aWealth));
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Frame-Sprite for the given Wealth-Status-Level as Index
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    public void InitWithIndex (int aWealthIndex = -1, int aStarIndex = 1)
    {
        UpdateContent(aWealthIndex, aStarIndex);
    }
}
