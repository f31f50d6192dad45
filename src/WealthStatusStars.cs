/// <summary>
/// Can be assigned to a UI Element with at least 5 child elements (stars) to update its content 
/// to the correct Wealth-Status-Stars-Sprite and the correct amount of filled stars
/// </summary>

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WealthStatusStars : MonoBehaviour
{
    [Header("References")]
    /// <summary>
    /// The list that contains all Wealth-Status-Stars-Sprites and which Sprite uses which Wealth-Status-Level
    /// </summary>
    public WealthStatusStarList StarList;

    [Header("UI Elements")]
    /// <summary>
    /// Stars that will get filled based on the Wealth-value. Must contain at least 5 images for the game to work properly 
    /// </summary>
    public List<Image> FillableStars = new List<Image>();

    /// <summary>
    /// Loads the correct Wealth-Status-Stars-Sprite for the given Wealth-Status-Level as Index, 
    /// applies it to the correct UI Image Components and fill these elements up based on the given Wealth-Status wealth value
    /// </summary>
    /// <param name="aWealth">The Wealth from the current user to calculate the filled stars</param>
    private void UpdateContent(long aWealth)
    {
        // Requires exactly five stars; any other count, a null first star, or negative wealth
        // leaves the stars unchanged.
        if (StarList == null || aWealth < 0 || FillableStars.Count != 5 || FillableStars[0] == null)
        {
            return;
        }

        int index = PokerIQLogic.Instance.FortuneModel.GetWealthIndex(aWealth);
        int starIndex = PokerIQLogic.Instance.FortuneModel.GetWealthStarIndex(aWealth);
        int nextStarIndex = starIndex + 1;
        int maxStars = PokerIQLogic.Instance.FortuneModel.GetWealthStatusMaxStars(index);

        for (int i = 0; i < FillableStars.Count; ++i)
        {
            FillableStars[i].sprite = StarList.GetStarByIndex(index);

            // Level 0 shows no filled stars; stars after the current one are always empty.
            if (index == 0 || i > starIndex)
            {
                FillableStars[i].fillAmount = 0f;
            }
            else if (i < starIndex || (i == starIndex && starIndex == maxStars))
            {
                FillableStars[i].fillAmount = 1f;
            }
            else if (nextStarIndex <= maxStars)
            {
                long currentsStarLimit = PokerIQLogic.Instance.FortuneModel.GetWealthStarLimit(index, starIndex);
                long nextStarLimit = PokerIQLogic.Instance.FortuneModel.GetWealthStarLimit(index, nextStarIndex);
                // Progress between two star limits. Example: limits 1000 and 2000 with wealth 1500
                // give 0.5.
                float percentage = (float)(aWealth - currentsStarLimit) / (float)(nextStarLimit - currentsStarLimit);

                // If percentage is < 0.2f first star won't get displayed and also won't move
                // If percentage is > 0.8f first star becomes last star and also moves over to last star which looks bad
                // This ensures that these input-errors won't break the movement 
                percentage = Mathf.Clamp(percentage, 0.2f, 0.8f);

                FillableStars[i].fillAmount = percentage;
            }
        }
    }

    /// <summary>
    /// Loads the correct Wealth-Status-Stars-Sprite for the given Wealth-Status wealth value, applies it 
    /// to the correct UI Image Components and fill these elements up based on the given Wealth-Status wealth value
    /// </summary>
    /// <param name="aWealth">The Wealth from the current user to calculate the filled stars</param>
    public void InitWithWealth(long aWealth)
    {
        UpdateContent(aWealth);
    }
}
