/*
 * Carousel card with info about one fortune. It looks for the message's FortuneID in FortuneIDs
 * and uses the same index in the parallel FortuneImages list. Whether the card shows, however,
 * depends on the fortune model knowing the inherited _fortuneID, which replaces the list-search
 * result. Unknown fortunes are hidden by setting the inherited fade group's alpha to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SidebarOnAirCarouselContentFortuneInfo : SidebarOnAirCarouselContent
{
    [Header("UI Elements")]
    public Text TitleField;
    public Text MessageField;
    public Image FortuneImage;

    [Header("References")]
    public List<Sprite> FortuneImages = new List<Sprite>();
    public List<int> FortuneIDs = new List<int>();

    public override void Init(OnAirMessage aOnAirMessage)
    {
        base.Init(aOnAirMessage);

        bool lFortuneFound = false;
        int lImageNetID = 0;

        // Find associated fortune image
        for (int i = 0; i < FortuneIDs.Count; i++)
        {
            if (aOnAirMessage.FortuneID == FortuneIDs[i])
            {
                lFortuneFound = true;
                lImageNetID = i;
            }
        }

        lFortuneFound = PokerIQLogic.Instance.FortuneModel.GetFortune(_fortuneID) != null;
        
        // hide the message, when something goes wrong
        if (!lFortuneFound)
        {
            Debug.LogErrorFormat("SidebarOnAirCarouselContentFortuneInfo::Init: Info message for Fortune ID {0} was requested, but that ID is not recognized. Ignoring!", aOnAirMessage.FortuneID);
            MessageFadeGroup.alpha = 0;
            return;
        }

        // show specific Fortune info, when fortune was found
        MessageFadeGroup.alpha = 1;
        FortuneImage.sprite = FortuneImages[lImageNetID];
        TitleField.text = PokerIQLogic.Instance.FortuneModel.GetFortune(aOnAirMessage.FortuneID).name.ToUpper();
        MessageField.text = PokerIQLogic.Instance.FortuneModel.GetFortune(aOnAirMessage.FortuneID).description;
    }
}
