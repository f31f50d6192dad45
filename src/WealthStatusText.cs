/// <summary>
/// Can be assigned to a UI Element to update its content to the correct Wealth-Status-Text-Color
/// </summary>

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WealthStatusText : MonoBehaviour
{
    /// <summary>
    /// The Text Component to which the given text gets applied to
    /// </summary>
    private Text _text;

    [Header("Settings")]
    /// <summary>
    /// Contains the Wealth-Text-Color for each Wealth-Level
    /// </summary>
    public List<Color32> WealthColors = new List<Color32>();

    /// <summary>
    /// Tries to load the correct Wealth-Status-Text-Color for the given Index and applies it to the UI Text Components
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    private void UpdateContent(int aWealthIndex)
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        // An index past the end of the colour list leaves the current colour untouched instead of
        // throwing.
        if (WealthColors.Count == 0 || aWealthIndex < 0 || aWealthIndex >= WealthColors.Count || _text == null)
        {
            return;
        }

        // Color32 converts implicitly to Color for the Text component.
        _text.color = WealthColors[aWealthIndex];
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Text-Color for the given Wealth-Status wealth value 
    /// and applies it to the UI Text Components
    /// </summary>
    /// <param name="aWealth">The users current wealth</param>
    public void Init(long aWealth)
    {
        UpdateContent(PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aWealth));
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Text-Color for the given Wealth-Status-Level as Index
    /// and applies it to the UI Text Components
    /// </summary>
    /// <param name="aWealthIndex">The Wealth-Status-Level as Index</param>
    public void Init(int aWealthIndex)
    {
        UpdateContent(aWealthIndex);
    }
}
