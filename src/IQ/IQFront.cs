/*
 * An abstract front that owns one client's managers, models and response-controller registries,
 * and exposes them as properties. Its constructor builds the two registries, then the managers,
 * then the models, and finally the product manager, passing this instance to each. It never
 * assigns server or authenticationManager, so a subclass constructor must set them before any
 * request or disconnect. Controller properties resolve through the registries on each access.
 * Reset clears most models, and clearing the unauthenticated score models is optional.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using IQ.JSON;
using Debug = SELRANEX.Debug;

namespace IQ
{
    public abstract class IQFront
    {

        #region Members

#pragma warning disable 1591

        public long fakeImproveChips = 0;

        /// <summary>
        /// Created empty in the constructor, so it is never null after construction.
        /// </summary>
        public Dictionary<string, string> canvasParameters;

        /// <summary>
        /// Whether or not to make fake improvement when deal
        /// is requested.
        /// </summary>
        public int fakeImproveBy = 2;

        #endregion

        #region Internal properties

        /// <summary>
        /// Null until a subclass constructor assigns it; MakeRequest(Message) and Disconnect here
        /// call it directly and would throw a NullReferenceException before then.
        /// </summary>
        public ServerIO server { get; protected set; }
        /// <summary>
        /// In the shown subclasses only the HTTP front assigns this, so it stays null on the AServ
        /// front.
        /// </summary>
        public IRequestManager requestManager { get; protected set; }
        public AuthenticationManager authenticationManager { get; protected set; }
        #endregion

        #region Managers

        /// <summary>
        /// The message wrappers read AccessToken from here, and the HTTP front uses IsLoggedIn to
        /// gate requests.
        /// </summary>
        public IFacebookManager facebookManager { get; private set; }
        public OpenGraphManager openGraphManager { get; private set; }
        public IProductManager productManager { get; private set; }
        public ErrorManager errorManager { get; private set; }
        #endregion

        #region Controllers

        /// <summary>
        /// Keyed by lowercased full type name, for example "iq.iqauthcontroller"; a controller is
        /// created by reflection on its first lookup and cached after that.
        /// </summary>
        public IQResponseController iqResponseController { get; private set; }
        /// <summary>
        /// Keyed by short names such as "action", "conn" and "user" rather than type names.
        /// </summary>
        public AServResponseController aservResponseController { get; private set; }
        #endregion

        #region Models

        public AchievementModel achievementsModel { get; private set; }
        public AuthenticationModel authenticationModel { get; private set; }
        public BundleModel bundleModel { get; private set; }
        public CityModel cityModel { get; private set; }
        /// <summary>
        /// Each previous model is a second, independent instance of the same type, and Reset clears
        /// both instances of each pair.
        /// </summary>
        public CityModel previousCityModel { get; private set; }
        public CountriesModel countriesModel { get; private set; }
        public CountriesModel previousCountriesModel { get; private set; }
        public DataModel dataModel { get; private set; }
        /// <summary>
        /// Unlike the other models it is publicly settable and is not created in the constructor,
        /// so it is null until something assigns it.
        /// </summary>
        public IConfigModel configModel { get; set; }
        public GiftModel giftModel { get; private set; }
        public PlayersModel playersModel { get; private set; }
        public ProductsModel productsModel { get; private set; }
        public RewardModel rewardModel { get; private set; }
        public ScoreModel scoreModel { get; private set; }
        public ScoreModel previousScoreModel { get; private set; }
        public StatsModel statsModel { get; private set; }
        public StatsModel previousStatsModel { get; private set; }
        public TimeModel timeModel { get; private set; }
        public ScoreUnauthenticatedModel scoreUnauthenticatedModel { get; private set; }
        public ScoreUnauthenticatedModel previousScoreUnauthenticatedModel { get; private set; }
        #endregion

        /// <summary>
        /// Each of these properties calls the registry on every access. The first call for a type
        /// scans all loaded assemblies and constructs the controller with this front, and later
        /// calls return the cached one. An unknown type logs a warning and yields null.
        /// </summary>
        public IQAcceptGiftController acceptGiftController { get { return iqResponseController.GetController<IQAcceptGiftController>(); } }
        public IQAchievementsController achievementsController { get { return iqResponseController.GetController<IQAchievementsController>(); } }
        public IQApprequestController apprequestController { get { return iqResponseController.GetController<IQApprequestController>(); } }
        public IQAuthController authController { get { return iqResponseController.GetController<IQAuthController>(); } }
        public IQAwardAchievementController awardAchievementController { get { return iqResponseController.GetController<IQAwardAchievementController>(); } }
        public IQAwardLevelController awardLevelController { get { return iqResponseController.GetController<IQAwardLevelController>(); } }
        public IQBuddyListFullController buddyListFullController { get { return iqResponseController.GetController<IQBuddyListFullController>(); } }
        public IQBuddyRemoveController buddyRemoveController { get { return iqResponseController.GetController<IQBuddyRemoveController>(); } }
        public IQBuddyRequestController buddyRequestController { get { return iqResponseController.GetController<IQBuddyRequestController>(); } }
        public IQBundlesController bundlesController { get { return iqResponseController.GetController<IQBundlesController>(); } }
        public IQCitiesController citiesController { get { return iqResponseController.GetController<IQCitiesController>(); } }
        public IQConfigController configController { get { return iqResponseController.GetController<IQConfigController>(); } }
        public IQConsumeController consumeController { get { return iqResponseController.GetController<IQConsumeController>(); } }
        public IQCountriesController countriesController { get { return iqResponseController.GetController<IQCountriesController>(); } }
        public IQDataController dataController { get { return iqResponseController.GetController<IQDataController>(); } }
        public IQErrorController errorController { get { return iqResponseController.GetController<IQErrorController>(); } }
        public IQFeedController feedController { get { return iqResponseController.GetController<IQFeedController>(); } }
        public IQFriendsController friendsController { get { return iqResponseController.GetController<IQFriendsController>(); } }
        public IQGiftListController giftListController { get { return iqResponseController.GetController<IQGiftListController>(); } }
        public IQGiftRecipientsController giftRecipientsController { get { return iqResponseController.GetController<IQGiftRecipientsController>(); } }
        public IQLogController logController { get { return iqResponseController.GetController<IQLogController>(); } }
        public IQLongLivedAccessTokenController longLivedAccessTokenController { get { return iqResponseController.GetController<IQLongLivedAccessTokenController>(); } }
        public IQMessagesController messagesController { get { return iqResponseController.GetController<IQMessagesController>(); } }
        public IQMultiDataController multiDataController { get { return iqResponseController.GetController<IQMultiDataController>(); } }
        public IQScoresUnauthenticatedController scoresUnauthenticatedController { get { return iqResponseController.GetController<IQScoresUnauthenticatedController>(); } }
        public IQProductsController productsController { get { return iqResponseController.GetController<IQProductsController>(); } }
        public IQPurchaseController purchaseController { get { return iqResponseController.GetController<IQPurchaseController>(); } }
        public IQQueueController queueController { get { return iqResponseController.GetController<IQQueueController>(); } }
        public IQRewardsController rewardsController { get { return iqResponseController.GetController<IQRewardsController>(); } }
        public IQScoreController scoreController { get { return iqResponseController.GetController<IQScoreController>(); } }
        public IQScoresController scoresController { get { return iqResponseController.GetController<IQScoresController>(); } }
        public IQSendGiftController sendGiftController { get { return iqResponseController.GetController<IQSendGiftController>(); } }
        public IQStatsController statsController { get { return iqResponseController.GetController<IQStatsController>(); } }
        public IQTimeController timeController { get { return iqResponseController.GetController<IQTimeController>(); } }
        public IQUserController userController { get { return iqResponseController.GetController<IQUserController>(); } }

        /// <summary>
        /// Looked up by the key "action"; a null result is logged but still returned, so callers
        /// must check it. IQFrontAServ declares its own property with this name, which hides this
        /// one when accessed through that type.
        /// </summary>
        public AServActionController aservActionController
        {
            get
            {
                AServActionController controller = aservResponseController.GetController("action") as AServActionController;
                if (controller == null)
                {
                    Debug.LogWarning("Action controller has not been set. Verify that IQFrontAserv.SetActionController(...) has been called.", Debug.cat.Network);
                }
                return controller;
            }
        }
        /// <summary>
        /// Same key-based lookup as the action controller, but a missing entry returns null without
        /// a warning.
        /// </summary>
        public AServConnController aservConnController { get { return aservResponseController.GetController("conn") as AServConnController; } }
        public AServUserController aservUserController { get { return aservResponseController.GetController("user") as AServUserController; } }

        /// <summary>
        /// General purpose way of accessing the controller of the provided type
        /// </summary>
        /// <typeparam name="T"> Type of controller</typeparam>
        /// <returns>Controller of the requested type</returns>
        public T GetController<T>() where T : IServerController
        {
            // IQ controllers are looked up first; the AServ registry is asked only when that
            // lookup yields null.
            return iqResponseController.GetController<T>() != null ? iqResponseController.GetController<T>() : aservResponseController.GetController<T>();
        }

#pragma warning restore 1591

        #region Methods

        /// <summary>
        /// The response registries are created before any manager or model, so each of those
        /// components receives a front whose registries already exist.
        /// </summary>
        public IQFront()
        {
            canvasParameters = new Dictionary<string, string>();
            iqResponseController = new IQResponseController(this);
            aservResponseController = new AServResponseController(this);
#pragma warning restore 1591

            errorManager = new ErrorManager(this);
            // The concrete Facebook manager is chosen by the factory, which receives this front.
            facebookManager = FacebookManagerFactory.Create(this);
            openGraphManager = new OpenGraphManager(this);

            achievementsModel = new AchievementModel(this);
            authenticationModel = new AuthenticationModel(this);
            bundleModel = new BundleModel(this);
            cityModel = new CityModel(this);
            previousCityModel = new CityModel(this);
            countriesModel = new CountriesModel(this);
            previousCountriesModel = new CountriesModel(this);
            dataModel = new DataModel(this);
            giftModel = new GiftModel(this);
            playersModel = new PlayersModel(this);
            productsModel = new ProductsModel(this);
            scoreUnauthenticatedModel = new ScoreUnauthenticatedModel(this);
            previousScoreUnauthenticatedModel = new ScoreUnauthenticatedModel(this);
            rewardModel = new RewardModel(this);
            scoreModel = new ScoreModel(this);
            previousScoreModel = new ScoreModel(this);
            statsModel = new StatsModel(this);
            previousStatsModel = new StatsModel(this);
            timeModel = new TimeModel(this);

            // The product manager is created last, after every model field has been assigned.
            productManager = ProductManagerFactory.Create(this);
        }

        /// <summary>
        /// Turns a failed config load into an exception that aborts whatever invoked it.
        /// </summary>
        private void HandleConfigInitReady(bool aSuccess)
        {
            if (!aSuccess)
            {
                throw new Exception("Can't load configs. Can't continue");
            }
        }

        /// <summary>
        /// Throws unless overridden; the AServ front overrides it, but the HTTP front does not, so
        /// calling it there throws.
        /// </summary>
        public virtual void MakeRequest(Data aData)
        {
            throw new Exception("Not implemented");
        }

        /// <summary>
        /// Does nothing here; both shown subclasses override it to wrap the data in their own
        /// message type.
        /// </summary>
        public virtual void MakeRequest(string aMethod, Data aData)
        {

        }

        public virtual void MakeRequest(Message aMessage)
        {
            server.MakeRequest(aMessage);
        }

        public virtual void Disconnect()
        {
            server.CloseConnection();
        }

        /// <summary>
        /// Models not listed here keep their data: authentication, bundle, data, time and config.
        /// </summary>
        public virtual void Reset(bool aResetUnauthenticatedData = true)
        {
            achievementsModel.Reset();
            cityModel.Reset();
            previousCityModel.Reset();
            countriesModel.Reset();
            previousCountriesModel.Reset();
            giftModel.Reset();
            playersModel.Reset();
            productsModel.Reset();
            rewardModel.Reset();
            statsModel.Reset();
            previousStatsModel.Reset();
            scoreModel.Reset();
            previousScoreModel.Reset();

            // Passing false keeps both unauthenticated score models while every other listed model
            // is cleared.
            if (aResetUnauthenticatedData)
            {
                scoreUnauthenticatedModel.Reset();
                previousScoreUnauthenticatedModel.Reset();
            }
        }

        #endregion

    }
}
