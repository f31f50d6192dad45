using System.Collections.Generic;
using IQ;

/// <summary>
/// Ties the game together: owns the IQ front, the poker models and the controllers that fill them
/// from the server's action commands. Created on first access of Instance.
/// </summary>
public class PokerIQLogic
{
    #region Static data

    private static PokerIQLogic _instance;

    /// <summary>
    /// The error and fortunate event managers read Instance in their constructors, so they are
    /// created only after the instance is stored.
    /// </summary>
    public static PokerIQLogic Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PokerIQLogic();
                _instance.CreateManagers();
            }

            return _instance;
        }
    }

    #endregion

    #region Instance data

    private PokerErrorManager _pokerErrorManager;
    private FortunateEventManager _fortunateEventManager;

    #endregion

    /// <summary>
    /// Raised when Facebook is ready, after Connect.
    /// </summary>
    public event PokerDelegates.VoidHandler LoginReady;

    #region Properties

    public IQFrontAServ IQFront { get; private set; }
    public ConfigModel PokerConfigModel { get; private set; }

    public FortuneModel FortuneModel { get; private set; }
    public PlayerModel PlayerModel { get; private set; }
    public LobbyModel LobbyModel { get; private set; }
    public GameModel GameModel { get; private set; }
    public RoundModel RoundModel { get; private set; }
    public BuddyModel BuddyModel { get; private set; }

    public LobbyController LobbyController { get; private set; }
    public GameController GameController { get; private set; }
    public RoundController RoundController { get; private set; }
    public UserInfoController UserInfoController { get; private set; }
    public CommonController CommonController { get; private set; }
    public LogController LogController { get; private set; }

    public CampaignManager CampaignManager { get; private set; }

    #endregion

    #region Methods

    private PokerIQLogic()
    {
        SELRANEX.Debug.Log("Creating PokerIQLogic", SELRANEX.Debug.cat.INIT);
        Loom.Initialize();

        IQFront = new IQFrontAServ();
        PokerConfigModel = new ConfigModel(IQFront);
        IQFront.configModel = PokerConfigModel;

        FortuneModel = new FortuneModel();
        PlayerModel = new PlayerModel();
        LobbyModel = new LobbyModel();
        GameModel = new GameModel();
        RoundModel = new RoundModel();
        BuddyModel = new BuddyModel();

        StartupController startupController = new StartupController(IQFront, PlayerModel, LobbyModel, FortuneModel);
        LobbyController = new LobbyController(IQFront, PlayerModel, LobbyModel, FortuneModel);
        GameController = new GameController(IQFront, PlayerModel, GameModel);
        RoundController = new RoundController(IQFront, PlayerModel, RoundModel);
        UserInfoController = new UserInfoController(IQFront, PlayerModel);
        CommonController = new CommonController(IQFront, BuddyModel);

        // The first controller that registered a command handles it, so LobbyController gets
        // ownchips and owngold before UserInfoController.
        IQFront.SetActionController(new PokerIQActionController(new List<AbstractPokerController> {
            startupController, LobbyController, GameController, RoundController, UserInfoController, CommonController
        }));

        LogController = new LogController(RoundModel, GameModel);
        CampaignManager = new CampaignManager();

        IQFront.server.ServerConnectedEvent += HandleServerConnectedEvent;
    }

    private void CreateManagers()
    {
        _pokerErrorManager = new PokerErrorManager();
        _fortunateEventManager = new FortunateEventManager(RoundModel, FortuneModel);
    }

    /// <summary>
    /// Initialises Facebook and raises LoginReady when it is ready; authentication is left to
    /// the LoginReady subscriber.
    /// </summary>
    public void Connect()
    {
        SELRANEX.Debug.Log("PokerIQLogic::Connect: Initialising Facebook", SELRANEX.Debug.cat.Facebook);
        IQFront.facebookManager.Init(IQ.Config.APP_ID, HandleFacebookInitReady);
    }

    public void Disconnect()
    {
        SELRANEX.Debug.Log("PokerIQLogic::Disconnect", SELRANEX.Debug.cat.Network);
        IQFront.Disconnect();
    }

    private void HandleFacebookInitReady()
    {
        SELRANEX.Debug.Log("PokerIQLogic::HandleFacebookInitReady: Login ready", SELRANEX.Debug.cat.Facebook);
        if (LoginReady != null) LoginReady();
    }

    /// <summary>
    /// Each new socket starts with a hello, which the server answers with welcome.
    /// </summary>
    private void HandleServerConnectedEvent(bool aConnected)
    {
        SELRANEX.Debug.LogFormat("PokerIQLogic::HandleServerConnectedEvent (connected: {0})", SELRANEX.Debug.cat.Network, aConnected);
        IQFront.aservConnController.Hello();
    }

    #endregion
}
