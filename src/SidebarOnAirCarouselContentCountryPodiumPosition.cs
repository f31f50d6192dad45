/*
 * Carousel card for a player's country podium position. After base setup it fills the wealth
 * ribbon and frame from the player's score, shows the upper-cased headline and the message, and
 * picks a rank sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SidebarOnAirCarouselContentCountryPodiumPosition : SidebarOnAirCarouselContent
{
    [Header("References")]
    public Sprite Rank1Image;
    public Sprite RankOtherImage;
    
    [Header("UI Elements")]
    public WealthStatusRibbon WealthRibbon;
    public WealthStatusFrame WealthFrame;
    public Text TitleField;
    public Text MessageField;
    public Image ImageContent;
    
    public override void Init(OnAirMessage aOnAirMessage)
    {
        base.Init(aOnAirMessage);

        WealthRibbon.InitWithWealth(aOnAirMessage.player.Score);
        WealthFrame.InitWithWealth(aOnAirMessage.player.Score);
        TitleField.text = aOnAirMessage.headline.ToUpper();
        MessageField.text = aOnAirMessage.message;
        // Only position 1 gets Rank1Image; every other value, including 0, gets RankOtherImage.
        if (aOnAirMessage.PositionValue == 1)
        {
            ImageContent.sprite = Rank1Image;
        }
        else
        {
            ImageContent.sprite = RankOtherImage;
        }
    }
}
