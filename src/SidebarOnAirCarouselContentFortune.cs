/*
 * Carousel card announcing a fortune. It checks whether the fortune model knows the inherited
 * _fortuneID and, if so, renders the model through FortuneViewer under the OnAir key; otherwise it
 * shows a backup image. It then fills the wealth visuals and the texts.
 */
using IQ;
using UnityEngine;
using UnityEngine.UI;

public class SidebarOnAirCarouselContentFortune : SidebarOnAirCarouselContent
{
    [Header("UI Elements")]
    public WealthStatusRibbon WealthRibbon;
	public WealthStatusFrame WealthFrame;
    public Text TitleField;
    public Text MessageField;
    public RawImage FortuneImage;
    public GameObject BackupImage;
    
    protected bool _fortuneModelFound;

    /// <summary>
    /// Depends on _fortuneModelFound, which is set in Init; until then it is false, so this only
    /// logs an error.
    /// </summary>
    public override void ShowFortuneModel()
    {
        if (_fortuneModelFound)
        {
            FortuneImage.texture = FortuneViewer.Instance.ShowFortune(PokerIQLogic.Instance.FortuneModel.GetFortune(_fortuneID), "OnAir");
        }
        else
        {
            Debug.LogErrorFormat("SidebarOnAirCarouselContentFortune::Init: 3D model for Fortune with ID {0} could not be found. Showing backup image instead.", _fortuneID);
        }
    }

    public override void Init(OnAirMessage aOnAirMessage)
    {
        base.Init(aOnAirMessage);

        // Cached so that ShowFortuneModel can run again without repeating the look-up.
        _fortuneModelFound = (PokerIQLogic.Instance.FortuneModel.GetFortune(_fortuneID) != null);
        
        ShowFortuneModel();

        // Exactly one of the two images is active, chosen by the look-up result.
        FortuneImage.gameObject.SetActive(_fortuneModelFound);
        BackupImage.gameObject.SetActive(!_fortuneModelFound);
        WealthRibbon.InitWithWealth(aOnAirMessage.player.Score);
		WealthFrame.InitWithWealth(aOnAirMessage.player.Score);
        TitleField.text = aOnAirMessage.headline.ToUpper();
        MessageField.text = aOnAirMessage.message;
    }
}
