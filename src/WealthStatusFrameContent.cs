/// <summary>
/// Can be assigned to a UI Element to update its content to the correct Wealth-Status-Frame-Content-Sprite
/// </summary>

using UnityEngine;
using UnityEngine.UI;

public class WealthStatusFrameContent : MonoBehaviour
{
    [Header("References")]
    /// <summary>
    /// Sprite that will be used if the given Wealth-Status-Level can't be found in the WealthStatusFrameContentList
    /// </summary>
    public Sprite DefaultFrameContent;
    /// <summary>
    /// The list that contains all Wealth-Status-Frame-Content-Sprites and which Sprite uses which Wealth-Status-Level
    /// </summary>
    public WealthStatusFrameContentList FrameContentList;

    /// <summary>
    /// The UI Image Component that displays the frame content
    /// </summary>
    private Image _frameContentImage;

    /// <summary>
    /// Tries to load the correct Wealth-Status-Frame-Content-Sprite for the given Index and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    private void UpdateContent(int aWealthIndex)
    {
        if (_frameContentImage == null)
        {
            _frameContentImage = GetComponent<Image>();
        }

        // A negative index or missing list shows the default sprite instead of calling the list.
        if (FrameContentList == null || aWealthIndex < 0 || _frameContentImage == null)
        {
            if (_frameContentImage != null && DefaultFrameContent != null)
            {
                _frameContentImage.sprite = DefaultFrameContent;
            }
            return;
        }

        _frameContentImage.sprite = FrameContentList.GetFrameContentByIndex(aWealthIndex);
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Frame-Content-Sprite for the given Wealth-Status wealth value 
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealth">The users current wealth</param>
    public void Init(long aWealth = -1)
    {
        UpdateContent(PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aWealth));
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Frame-Content-Sprite for the given Wealth-Status-Level as Index
    /// and applies it to the UI Image Component
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    public void Init(int aWealthIndex = -1)
    {
        UpdateContent(aWealthIndex);
    }
}
