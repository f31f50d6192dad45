/*
 * Carousel card about a player's wealth. After base setup it sets the wealth ribbon and frame from
 * the player's score and shows the upper-cased headline with the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class SidebarOnAirCarouselContentWealth : SidebarOnAirCarouselContent
{
    [Header("UI Elements")]
    public WealthStatusRibbon WealthRibbon;
    public WealthStatusFrame WealthFrame;
    public Text TitleField;
    public Text MessageField;
    
    public override void Init(OnAirMessage aOnAirMessage)
    {
        base.Init(aOnAirMessage);

        WealthRibbon.InitWithWealth(aOnAirMessage.player.Score);
        WealthFrame.InitWithWealth(aOnAirMessage.player.Score);
        TitleField.text = aOnAirMessage.headline.ToUpper();
        MessageField.text = aOnAirMessage.message;
    }
}
