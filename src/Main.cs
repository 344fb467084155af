/*
 * Builds every game-wide service once when this scene object wakes and exposes each as a property
 * with a private setter, so only Main assigns them and other code only reads them. Other classes
 * reach them through Manager<Main>.Instance: FacebookHelper.LogIn uses CurrencyManager,
 * GridIapPackManager, SocialUserManager and EventBus, and PostGameSceneStateController uses
 * LevelManager and SocialUserManager. Any such call must come after Awake has run, or these
 * properties are still null.
 */
using Renrebex.App;
using Renrebex.ColorSwitch.Ads;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.Messaging;
using Renrebex.ColorSwitch.News;
using Renrebex.ColorSwitch.Pool;
using Renrebex.ColorSwitch.Publisher;
using Renrebex.ColorSwitch.Purchasing;
using Renrebex.ColorSwitch.Push;
using Renrebex.ColorSwitch.Restore;
using Renrebex.ColorSwitch.Rewards.Video;
using Renrebex.ColorSwitch.Social;
using Renrebex.Event;
using Renrebex.Logic;
using Renrebex.Promo.News;
using Renrebex.Social.Network;
using Renrebex.Util;
using UnityEngine;

namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// The game's composition root. It wakes first in the scene, creates the managers that the states
    /// and the UI reach through it and connects them; each frame it runs what was posted to MainExecutor.
    /// </summary>
    public class Main : Manager<Main>
    {
        /// <summary>
        /// The crate prefab, which the scene hands over for the crate pool.
        /// </summary>
        [SerializeField]
        private GameObject BoxPrefab;

        /// <summary>
        /// One bus shared by all: CSCurrencyManager receives it at construction, and
        /// CsSocialUserManager.LoadFriends and FacebookHelper.LogIn raise their events on it.
        /// </summary>
        public EventBus EventBus { get; private set; }
        public Executor MainExecutor { get; private set; }
        public AppSession AppSession { get; private set; }
        public Pools Pools { get; private set; }
        public CSCurrencyManager CurrencyManager { get; private set; }
        public MainGameLogic MainGameLogic { get; private set; }
        public LevelManager LevelManager { get; private set; }
        public SocialNetwork SocialNetwork { get; private set; }
        public CsSocialUserManager SocialUserManager { get; private set; }
        public CsMessagingManager MessagingManager { get; private set; }
        public FacebookHelper FacebookHelper { get; private set; }
        public FacebookLoginPopupManager FacebookLoginPopupManager { get; private set; }
        public GridIapPackManager GridIapPackManager { get; private set; }
        public VideoRewardManager VideoRewardManager { get; private set; }
        public VideoOffersBqEventHelper VideoOffersBqEventHelper { get; private set; }
        public AdManager AdManager { get; private set; }
        public InterstitialAdManager InterstitialAdManager { get; private set; }
        public AutoNewsManager AutoNewsManager { get; private set; }
        public PushManager PushManager { get; private set; }
        public UserStateRestoreHelper UserStateRestoreHelper { get; private set; }
        public PublisherHelper PublisherHelper { get; private set; }
        public ManualNewsInteraction ManualNewsInteraction { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // EventBus must be created before CurrencyManager below, which is handed it in its
            // constructor; swapping the two lines would pass null.
            EventBus = new EventBus();
            MainExecutor = new Executor();
            AppSession = new AppSession();
            // BoxPrefab comes from the scene's serialized data, which Unity fills in before Awake;
            // BoxesPool keeps it and copies it only when no pushed crate is waiting.
            Pools = new Pools(BoxPrefab);
            CurrencyManager = new CSCurrencyManager(EventBus);
            MainGameLogic = new MainGameLogic();
            LevelManager = new LevelManager();
            SocialNetwork = new SocialNetwork();
            SocialUserManager = new CsSocialUserManager();
            MessagingManager = new CsMessagingManager();
            FacebookHelper = new FacebookHelper();
            FacebookLoginPopupManager = new FacebookLoginPopupManager();
            // Constructing GridIapPackManager loads and parses Resources/Iap/packs.json right
            // here, so a missing or malformed file fails during Awake rather than at the first
            // pack lookup.
            GridIapPackManager = new GridIapPackManager();
            VideoRewardManager = new VideoRewardManager();
            VideoOffersBqEventHelper = new VideoOffersBqEventHelper();
            AdManager = new AdManager();
            InterstitialAdManager = new InterstitialAdManager();
            AutoNewsManager = new AutoNewsManager();
            PushManager = new PushManager();
            UserStateRestoreHelper = new UserStateRestoreHelper();
            PublisherHelper = new PublisherHelper();
            ManualNewsInteraction = new ManualNewsInteraction();
        }

        public override void OnPreUpdate(float deltaTime)
        {
            base.OnPreUpdate(deltaTime);
            // Posted work runs only from here, after the base class's own pre-update step has
            // finished.
            MainExecutor.Run();
        }
    }
}
