using UnityEngine;
using UnityEngine.UI;

public class OnAirBaseDialogPhone : AbstractPokerDialog
{
    /// <summary>
    /// On Air Message that will contain all the info about the specific Message.
    /// </summary>
    private static OnAirMessage _OnAirMessageData;

    /// <summary>
    /// Transform the On Air message prefab is attached to (used in the Init method).
    /// </summary>
    public Transform parentTransform;

    /// <summary>
    /// Prefab of the OnAir Message that will be displayed in the specific dialog.
    /// </summary>
    private GameObject _OnAirMessagePrefab;

    /// <summary>
    /// True if there is a model with information to display on the Dialog.
    /// </summary>
    protected bool _fortuneModelFound = false;

    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.OnAirBase;
        }
    }

    /// <summary>
    /// Inits all needed parameters for this dialog.
    /// </summary>
    /// <param name="aParams">The Dialog's parameters.</param>
    public override void Init(PokerDialogParameters aParams = null)
    {
        base.Init(aParams);

        //we need to find what kind of message to show
        if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.bigpicture)
        {
            // Each message type loads its own template from Resources.
            _OnAirMessagePrefab  = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirBigPictureTemplatePhone")) as GameObject;
        }
        else if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.citypodiumposition)
        {
            _OnAirMessagePrefab = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirCityPodiumPositionPhone")) as GameObject;
        }
        else if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.countrypodiumposition)
        {
            _OnAirMessagePrefab = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirCountryPodiumPositionPhone")) as GameObject;
        }
        else if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.friendpodiumposition)
        {
            _OnAirMessagePrefab = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirFriendPodiumPositionPhone")) as GameObject;
        }
        else if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.globalfortuneitem)
        {
            _OnAirMessagePrefab = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirGlobalFortuneItemPhone")) as GameObject;

            _fortuneModelFound = PokerIQLogic.Instance.FortuneModel.GetFortune(_OnAirMessageData.FortuneID) == null ? false : true;
        }
        else if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.globalpodiumposition)
        {
            _OnAirMessagePrefab = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirGlobalPodiumPositionPhone")) as GameObject;
        }
        else if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.usergotfortuneitem)
        {
            _OnAirMessagePrefab = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirUserGotFortuneItemPhone")) as GameObject;

            _fortuneModelFound = PokerIQLogic.Instance.FortuneModel.GetFortune(_OnAirMessageData.FortuneID) == null ? false : true;
        }
        else if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.userinvitetoplay)
        {
            _OnAirMessagePrefab = GameObject.Instantiate(Resources.Load("GUIPhone/Dialog/OnAirBase/OnAirInviteToPlayPhone")) as GameObject;
        }
        else
        {
            // Unknown types close the dialog before anything is built.
            Close();
            return;
        }

        // Parenting with worldPositionStays false keeps the prefab's local layout.
        _OnAirMessagePrefab.transform.SetParent(parentTransform, false);

        //title and message
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().TitleText.text   = _OnAirMessageData.headline.ToUpper();
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().MessageText.text = _OnAirMessageData.message.ToUpper();
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().MoreInfoButton.gameObject.SetActive(false);

        //try to show 3D fortune model
        ShowFortuneModel(_OnAirMessageData.FortuneID);
        SetPlayerInfo();

        //if invite to play we need a certain behavior
        if (_OnAirMessageData.message_type == OnAirMessage.MessageTypes.userinvitetoplay)
        {
            // Invites are handed to their own component and are not marked as read here.
            _OnAirMessagePrefab.GetComponent<SidebarOnAirCarouselContentInviteToPlay>().Init(_OnAirMessageData);
        }
        else
        {
            //mark as read
            PokerIQLogic.Instance.CommonController.OnAirMessageRead(_OnAirMessageData.message_id);
        }
    }

    #region Public Methods
    public static void SetOnAirMessageData(OnAirMessage aOnAirMessage) 
    {
        _OnAirMessageData = aOnAirMessage;
    }

    public void Close()
    {
        HideDialog();
    }

    /// <summary>
    /// Shows fortune model if model data for it is found.
    /// </summary>
    public void ShowFortuneModel(int aFortuneID)
    {
        // Without a model, the image from the template stays in place.
        if (_fortuneModelFound)
            //substitute image with 3D model
            _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().FlavorRawImage.texture = FortuneViewer.Instance.ShowFortune(PokerIQLogic.Instance.FortuneModel.GetFortune(aFortuneID), "OnAir");
        else
            Debug.LogWarningFormat("SidebarOnAirCarouselContentFortune::Init: 3D model for Fortune with ID {0} could not be found. Showing backup image instead.", aFortuneID);
    }

    /// <summary>
    /// Sets Player Information needed for the popup.
    /// </summary>
    public void SetPlayerInfo()
    {
        //player info
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().PlayerNameText.text = _OnAirMessageData.player.FullName;
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().WealthText.text = PokerMisc.FormatChipAmountWithDollarSign(_OnAirMessageData.player.Score);
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().WealthRibbon.InitWithWealth(_OnAirMessageData.player.Score);
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().WealthFrame.InitWithWealth(_OnAirMessageData.player.Score);
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().AskBuddyButton.gameObject.SetActive(false);

        //country
        string country = string.IsNullOrEmpty(_OnAirMessageData.player.countryid) ? null : PokerIQLogic.Instance.IQFront.countriesModel.GetCountry(_OnAirMessageData.player.countryid.ToString()).name;
        // An empty country name is shown as UNKNOWN.
        if (string.IsNullOrEmpty(country))
        {
            country = "UNKNOWN";
        }
        _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().CountryText.text = country.ToUpper();

        //avatar
        ProfilePictureCache.Instance.LoadProfilePictureToImage(_OnAirMessageData.player, _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().AvatarImage, null, false);

        //flag
        if (!string.IsNullOrEmpty(_OnAirMessageData.player.countryid))
        {
            _OnAirMessagePrefab.GetComponent<GenericOnAirUIPhone>().FlagImage.sprite = FlagSpriteReference.GetSprite(_OnAirMessageData.player.countryid);
        }
    }
    #endregion
}
