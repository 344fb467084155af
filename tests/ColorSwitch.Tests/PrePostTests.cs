/*
 * Tests the pre-game, post-game (won and lost), save-me and legal-terms scene states. The
 * constructor builds a scene in which the post-game controller is given the pre-game's UI
 * controller, so both states write to and are read from the same ui fields. Every state is
 * registered on the SCENE parameter at layer 0. Play drives a level through GAME, then the board
 * state, then GAME_WON or GAME_LOST depending on the result's IsWon. Assertions read private
 * fields by name through Get and check the recorded triggers.
 */
using System.Collections.Generic;
using System.Linq;
using Renrebex.ColorSwitch;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.Model;
using Renrebex.ColorSwitch.Purchasing;
using Renrebex.ColorSwitch.States.Dialogs;
using Renrebex.ColorSwitch.States.Scene;
using Renrebex.ColorSwitch.Tutorial;
using Renrebex.ColorSwitch.UI;
using Renrebex.ColorSwitch.UI.Controller.Boosters;
using Renrebex.ColorSwitch.UI.Controller.Stars;
using Renrebex.ColorSwitch.Ui.Cell;
using Renrebex.Common;
using Renrebex.Grid.Friends;
using Renrebex.Logic;
using Renrebex.Social.Network;
using Renrebex.UI;
using Starlite.Raven;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Renrebex.ColorSwitch.CsMessageEventId;
using static Renrebex.ColorSwitch.ParameterUtil;
using Header = Renrebex.ColorSwitch.States.Scene.LegalTermsSceneStateController.MessageEventHeader;

namespace ColorSwitch.Tests
{
    /// <summary>
    /// xUnit creates an instance for each test, so the constructor rebuilds the whole scene and
    /// resets the statics it touches every time.
    /// </summary>
    public class PrePostTests
    {
        const GoalStatus A = GoalStatus.Achieved, F = GoalStatus.Failed;
        const int Board = -1; // the board's state, which no ParameterUtil value names here
        readonly Main main;
        readonly SceneStateManager states;
        readonly PrePostSceneStateUiController ui;

        public PrePostTests()
        {
            main = Scene.Start();
            states = SceneStateManager.Instance;
            // Resets the static network flag, the list of shown HTML pages and the friends store,
            // because tests change them.
            AppPlugin.IsNetworkAvailable = true;
            AppPlugin.ShownHtml.Clear();
            FriendsServer.Friends.Clear();
            (Screen.width, Screen.height) = (1080, 1920);
            // The tutorial manager and the game UI exist before the pre-game is created. The
            // won-screen test reads the top panel from GameUiController.Instance.
            EngineLoop.Create<TutorialManager>();
            EngineLoop.Create<GameUiController>();
            PreGameSceneStateController pre = EngineLoop.Create<PreGameSceneStateController>(null, null, s =>
            {
                // The pre-game gets three star objects, a layout group on the bottom panel, and
                // boosters that unlock at levels 7, 9 and 12.
                EngineLoop.Set(s.UiController, "StarsWonStars", new[] { new GameObject(), new GameObject(), new GameObject() });
                Get<ContentSizeFitter>(s.UiController, "BottomPanelContentFitter").gameObject.AddComponent<VerticalLayoutGroup>();
                EngineLoop.Set(s, "Boosters", new List<BoosterData> { Booster(7), Booster(9), Booster(12) });
            });
            ui = pre.UiController;
            // The post-game's m_UiController is replaced with the pre-game's, so both states share
            // one UI controller.
            PostGameSceneStateController post = EngineLoop.Create<PostGameSceneStateController>(null, null, s => EngineLoop.Set(s, "m_UiController", ui));
            Register(GAME, pre);
            // One post-game controller serves both the won value and the lost value.
            Register(GAME_WON, post);
            Register(GAME_LOST, post);
            // The board state is bound to -1, the value Play triggers between GAME and the result.
            Register(Board, EngineLoop.Create<ResolvingSceneStateController>());
            Register(SETTINGS, EngineLoop.Create<SettingsSceneStateController>());
            // Level 8 is unlocked by default. Tests that need another level overwrite this before
            // entering.
            PlayerPrefs.SetInt(LevelManager.UnlockedLevelKey, 8);
        }

        /// <summary>
        /// Binds a state to a SCENE value on layer 0.
        /// </summary>
        void Register(object value, SceneStateBehaviour state) => states.Register((int)SCENE, (int)value, 0, state);
        static T Get<T>(object target, string field) => EngineLoop.Get<T>(target, field);
        bool Shown(string field, object target = null) => Get<GameObject>(target ?? ui, field).activeSelf;
        string Label(string field) => Get<Localizer>(ui, field).GetText().text;
        float ContentY => Get<RectTransform>(ui, "ContentTransform").anchoredPosition.y;
        /// <summary>
        /// Reports, for each booster in order, whether its lock image is shown.
        /// </summary>
        IEnumerable<bool> Locks => Get<PreGameBoosterController[]>(ui, "Boosters").Select(b => Shown("LockImage", b));
        GameData Level(int level) => main.LevelManager.LevelAt(level);
        void Enter(ParameterUtil value, object data = null) => states.SetParameterIntTrigger((int)SCENE, (int)value, data);
        /// <summary>
        /// Asserts that the event was handled, so a test that only clicks, such as the legal-terms
        /// loop, still checks that each event was consumed.
        /// </summary>
        void Click(CsMessageEventId id, int data = 0) => Assert.True(states.SendMessageEvent(new MessageEvent((int)id, data)));
        bool NoConnectionShown => states.Triggers.Any(t => t.Parameter == (int)NOTIFICATION && t.Value == (int)NOTIFICATION_DIALOG_TYPE);
        /// <summary>
        /// The tutorial key is "tutorial.b" plus the unlock level. The booster theory marks
        /// "tutorial.b12" as done.
        /// </summary>
        static BoosterData Booster(int level) => new BoosterData { UnlockLevel = level, IsInPregame = true, TutorialPrefKey = "tutorial.b" + level };

        void Play(int level, int score, GoalStatus goal1 = A, GoalStatus goal2 = A)
        {
            GameData gameData = Level(level);
            Enter(GAME, gameData);
            Enter((ParameterUtil)Board);
            // The result is built from the level and the score. Its IsWon decides which of the two
            // result states is entered.
            GameDialogSceneStateData result = new GameDialogSceneStateData(gameData, score) { IsGoal1Achieved = goal1, IsGoal2Achieved = goal2 };
            Enter(result.IsWon ? GAME_WON : GAME_LOST, result);
        }

        void GiveFriends(params int[] scores)
        {
            // Friend i gets id "f" + i, name "F" + i and one score under "1-0-1", the key for
            // level 8, which is world 1, stage 0, level 1.
            FriendsServer.Friends["me"] = scores.Select((score, i) => new FriendRecord { Friend = new SocialFriend("f" + i, "F" + i, null), LevelScores = { ["1-0-1"] = score } }).ToList();
            main.SocialNetwork.SocialHelper.Account = new SocialFriend("me", "Me", null);
        }

        static string Name(LeaderboardCellData cell) => cell.FriendData.SocialFriend.DisplayName;

        List<LeaderboardCellData> Leaderboard()
        {
            ScrollViewController view = Get<ScrollViewController>(ui, "LeaderboardScrollView");
            // Reads the leaderboard cells from the scroll view in display order.
            return Enumerable.Range(0, view.Count).Select(i => (LeaderboardCellData)view[i]).ToList();
        }

        [Fact]
        public void PreGameShowsTheLevelGoalsStarsAndBoostersAndSavesTheLevel()
        {
            // A stored best score of 6500 for level 8 should light two of the three stars.
            PlayerPrefs.SetInt("MidenoSaveData.LevelScore.8", 6500);
            Enter(GAME, Level(8));

            Assert.Equal("Level 8", Label("LevelText"));
            Assert.Equal("game.header.goals", Get<Localizer>(ui, "GoalsTextOnPreGame").Key);
            Assert.Equal(275f, Get<LayoutElement>(ui, "GoalsPanelLayoutElement").preferredHeight);
            Assert.Equal("ClearBoxes", Get<AtlasImage>(Get<GoalUiController>(ui, "Goal2UiController"), "GoalImage").SpriteName);
            Assert.Equal(new[] { true, true, false }, Get<GameObject[]>(Get<StarsElementController>(ui, "StarsElementController"), "Stars").Select(s => s.activeSelf));
            Assert.True(Shown("BoosterPanel"));
            // With level 8 unlocked, the booster at 7 is unlocked and the boosters at 9 and 12
            // stay locked.
            Assert.Equal(new[] { false, true, true }, Locks);
            Assert.Equal(340f, ContentY);
            // Entering saves level 8 as the level being played, along with its three-star score of
            // 9000.
            Assert.Equal((8, 9000), (PlayerPrefs.GetInt("MidenoSaveData.NowPlayedLevel"), PlayerPrefs.GetInt("MidenoSaveData.NowLevelThreeStarScore")));
        }

        [Fact]
        public void WonScreenShowsScoreRankStarsAndCompletesTheLevel()
        {
            Play(8, 12345);

            // Thousands are separated by a hair space (U+200A), not a comma.
            Assert.Equal("Score: 12\u200A345", Label("ScoreLabel"));
            Assert.Equal("最高排名：63", Get<Text>(ui, "RandText").text);
            Assert.All(Get<GameObject[]>(ui, "StarsWonStars"), s => Assert.True(s.activeSelf));
            Assert.True(Shown("ScorePanel") && !Shown("PlayButton") && !Shown("GameLostPanel"));
            VerticalLayoutGroup layout = Get<ContentSizeFitter>(ui, "BottomPanelContentFitter").GetComponent<VerticalLayoutGroup>();
            Assert.Equal((80f, 60), (layout.spacing, layout.padding.bottom));
            RavenSequence win = Get<RavenSequence>(ui, "WinEntrySequence");
            Assert.Equal(12345, win.Parameters["score"]);
            Assert.Equal(-220f, ((Vector4)win.Parameters["position"]).y);
            Assert.Equal("Enter", win.LastLabel);
            Assert.False(Shown("Angela", GameUiController.Instance.TopPanelController));
            // Winning level 8 unlocks level 9.
            Assert.Equal(9, main.LevelManager.UnlockedLevel);
        }

        /// <summary>
        /// Level 8 has two goals, and the failed second goal passes false. Level 7 has one goal,
        /// and the failed first goal passes false.
        /// </summary>
        [Theory]
        [InlineData(8, A, F, 2, true, false)]
        [InlineData(7, F, A, 1, false, false)]
        public void LostScreenPassesTheGoalsAchievedFlagsToTheLostSequence(int level, GoalStatus goal1, GoalStatus goal2, int goals, bool first, bool second)
        {
            Play(level, 100, goal1, goal2);

            RavenSequence lost = Get<RavenSequence>(ui, "GameLostSequence");
            Assert.Equal(new object[] { goals, first, second }, new[] { "NumGoals", "FirstGoalSuccess", "SecondGoalSuccess" }.Select(p => lost.Parameters[p]));
            Assert.True(Shown("GameLostPanel") && Shown("ReplayButton"));
            // The failed image on goal 1 is shown only when goal 1 failed.
            Assert.Equal(goal1 == F, Shown("FailedImage", Get<GoalUiController>(ui, "Goal1UiController")));
            // A loss leaves the unlocked level at 8.
            Assert.Equal(8, main.LevelManager.UnlockedLevel);
        }

        [Fact]
        public void LoginOnTheWonScreenGivesTheRewardOnceAndShowsFriendsCentredOnThePlayerUntilLeaving()
        {
            // Friends score 5000 and 9000 and the player scores 7000, so the order is F1, Me, F0
            // at positions 1 to 3, and the view centres on the player's row at index 1.
            GiveFriends(5000, 9000);
            Play(8, 7000);
            Assert.Equal("Get 500 gold", Label("GetGoldLabel"));

            Click(LEADERBOARD_CONNECT_SCENE_LOGIN_BUTTON_CLICKED);
            // The second login click pays nothing more, so the balance stays at 500.
            Click(LEADERBOARD_CONNECT_SCENE_LOGIN_BUTTON_CLICKED);

            Assert.Equal(500, main.CurrencyManager.CoinBalance);
            Assert.True(!Shown("PnlFbConnect") && Shown("PnlFbFriends"));
            Assert.Equal(new[] { "F1", "Me", "F0" }, Leaderboard().Select(c => Name(c)));
            Assert.Equal(new[] { 1, 2, 3 }, Leaderboard().Select(c => c.FriendPosition));
            Assert.Equal(1, Get<ScrollViewController>(ui, "LeaderboardScrollView").TargetIndex);

            // Leaving for settings removes the social, login and balance listeners.
            Enter(SETTINGS);
            Assert.All(new[] { CsEventType.SocialFriendsLoaded, CsEventType.FacebookLoginSucceeded, CsEventType.GridIapRefreshBalance }, e => Assert.Equal(0, main.EventBus.ListenerCount((int)e)));
        }

        [Fact]
        public void LeaderboardKeepsTheTopTenAndThePlayerAtTheirPosition()
        {
            // All 12 friends score above the player's 7000. The list keeps the top ten plus the
            // player at position 13, which makes 11 cells centred on index 10.
            GiveFriends(Enumerable.Range(1, 12).Select(i => 10000 + i).ToArray());
            Play(8, 7000);
            Click(LEADERBOARD_CONNECT_SCENE_LOGIN_BUTTON_CLICKED);

            List<LeaderboardCellData> cells = Leaderboard();
            Assert.Equal(11, cells.Count);
            Assert.Equal((13, "Me"), (cells[10].FriendPosition, Name(cells[10])));
            Assert.Equal(10, Get<ScrollViewController>(ui, "LeaderboardScrollView").TargetIndex);
        }

        /// <summary>
        /// Offline, login fails and the no-connection notification shows. Without an account, login
        /// fails even online. With the network, an account and native support, login succeeds, the
        /// reward is recorded and one invite is sent.
        /// </summary>
        [Theory]
        [InlineData(false, true, true, false, 0)]
        [InlineData(true, false, false, false, 0)]
        [InlineData(true, true, true, true, 1)]
        public void LoginNeedsTheNetworkAndAnAccountAndInviteTheNetworkAndNativeSupport(bool network, bool account, bool native, bool loggedIn, int invites)
        {
            SocialHelper social = main.SocialNetwork.SocialHelper;
            social.Account = account ? new SocialFriend("me", "Me", null) : null;
            social.NativeInviteSupport = native;
            AppPlugin.IsNetworkAvailable = network;
            Enter(GAME, Level(8));

            Click(LEADERBOARD_CONNECT_SCENE_LOGIN_BUTTON_CLICKED);
            Click(LEADERBOARD_CONNECT_SCENE_INVITE_BUTTON_CLICKED);

            Assert.Equal((loggedIn, loggedIn, invites, !network), (main.FacebookHelper.LoggedIn, main.CurrencyManager.CurrencyState.FacebookLoginRewarded, social.InvitesSent, NoConnectionShown));
            // The connect panel stays shown until login succeeds. The invite panel follows native
            // invite support.
            Assert.Equal((!loggedIn, native), (Shown("PnlFbConnect"), Get<Transform>(ui, "InviteFriendsPanel").gameObject.activeSelf));
        }

        /// <summary>
        /// The Facebook panel shows from level 6. The gold label shows until the login reward has
        /// been given.
        /// </summary>
        [Theory]
        [InlineData(5, false, false, true)]
        [InlineData(6, false, true, true)]
        [InlineData(6, true, true, false)]
        public void FacebookPanelFromLevelSixAndGoldLabelUntilRewarded(int level, bool rewarded, bool panel, bool goldLabel)
        {
            main.CurrencyManager.CurrencyState.FacebookLoginRewarded = rewarded;
            Enter(GAME, Level(level));
            Assert.Equal(panel, Shown("FacebookPanel"));
            Assert.Equal(goldLabel, Shown("GetGoldLabelParent"));
        }

        /// <summary>
        /// The booster panel follows the unlocked level, not the level entered: entering level 3
        /// with 9 unlocked still shows it. Boosters at or below the unlocked level are open, and a
        /// finished "tutorial.b12" opens the booster at 12.
        /// </summary>
        [Theory]
        [InlineData(6, 6, false, false, new[] { true, true, true })]
        [InlineData(7, 7, false, true, new[] { false, true, true })]
        [InlineData(3, 9, false, true, new[] { false, false, true })]
        [InlineData(3, 9, true, true, new[] { false, false, false })]
        public void BoostersShowFromLevelSevenAndUnlockByLevelOrTutorial(int level, int unlocked, bool tutorialDone, bool panel, bool[] locks)
        {
            PlayerPrefs.SetInt(LevelManager.UnlockedLevelKey, unlocked);
            PlayerPrefs.SetInt("tutorial.b12", tutorialDone ? 1 : 0);
            Enter(GAME, Level(level));
            Assert.Equal(panel, Shown("BoosterPanel"));
            Assert.Equal(locks, Locks);
        }

        /// <summary>
        /// With social turned off, the content offset changes with the level (7 or 8 versus 3) and
        /// with the screen shape. Level 8 gives 270 here, where the pre-game test with default
        /// social settings gets 340.
        /// </summary>
        [Theory]
        [InlineData(7, 1080, 1920, 190)]
        [InlineData(7, 1536, 2048, 210)]
        [InlineData(8, 1080, 1920, 270)]
        [InlineData(3, 1080, 1920, -40)]
        public void PreGameContentOffsetFollowsBoostersAspectAndGoals(int level, int width, int height, float y)
        {
            (Screen.width, Screen.height) = (width, height);
            PlayerPrefs.SetInt(LevelManager.UnlockedLevelKey, level);
            main.SocialNetwork.SocialHelper.Available = false;
            Enter(GAME, Level(level));
            Assert.Equal(y, ContentY);
        }

        /// <summary>
        /// Against level 8's three-star score of 9000, 17911 ranks 1, 17910 ranks 2 and 9001 ranks
        /// 100. A score of 9000 shows the unranked text.
        /// </summary>
        [Theory]
        [InlineData(17911, "1")]
        [InlineData(17910, "2")]
        [InlineData(9001, "100")]
        [InlineData(9000, "未上榜")]
        public void RankIsEstimatedFromTheThreeStarScore(int score, string rank)
        {
            Play(8, score);
            Assert.Equal("最高排名：" + rank, Get<Text>(ui, "RandText").text);
        }

        [Fact]
        public void SaveMeShowsTheOfferPacksMovesAndPriceOnTheThirdButton()
        {
            SaveMeSceneStateController saveMe = EngineLoop.Create<SaveMeSceneStateController>();
            Register(SAVE_ME, saveMe);

            // The save-me state is entered with the "save_me" pack. It must show +5 moves and put
            // the price on the third button, the only one shown.
            Enter(SAVE_ME, new GameLostDialogStateData(new PurchasePack(main.GridIapPackManager.GetPack("save_me"))));

            Assert.Equal("+5", Get<Text>(saveMe.UiController, "ExtraMovesAtlasText").text);
            Assert.Equal("[0]900", Get<Text>(saveMe.UiController, "ExtraMovesPriceLabel3").text);
            Assert.Equal(new[] { false, false, true }, new[] { "BtnExtraMoves", "BtnExtraMoves2", "BtnExtraMoves3" }.Select(b => Get<GameObject>(saveMe.UiController, b).activeSelf));
        }

        LegalTermsSceneStateUiController EnterLegalTerms(bool fromSettings)
        {
            LegalTermsSceneStateController legal = EngineLoop.Create<LegalTermsSceneStateController>();
            Register(LEGAL_TERMS, legal);
            // The game or settings is entered first, so legal terms have a scene to go back to.
            Enter(fromSettings ? SETTINGS : GAME, Level(1));
            Enter(LEGAL_TERMS);
            return legal.UiController;
        }

        /// <summary>
        /// Sends the header as the event's integer data.
        /// </summary>
        void Legal(Header header) => Click(LEGAL_TERMS_BUTTON_CLICKED, (int)header);

        [Fact]
        public void LegalTermsShowPagesBehindTheNetworkCheckAndSubScreensAndConsumeTheOtherEvents()
        {
            LegalTermsSceneStateUiController legal = EnterLegalTerms(true);
            // Offline, a page request shows the no-connection notification and opens no page.
            AppPlugin.IsNetworkAvailable = false;
            Legal(Header.Eula);
            Assert.True(NoConnectionShown && AppPlugin.ShownHtml.Count == 0);

            AppPlugin.IsNetworkAvailable = true;
            Legal(Header.Eula);
            Legal(Header.PrivacyPolicy);
            // Pages open in request order.
            Assert.Equal(new[] { "eula", "privacy_policy" }, AppPlugin.ShownHtml);
            // Child safe opens the Privo sub screen. ePrivacy then replaces it with its own
            // screen.
            Legal(Header.ChildSafe);
            Assert.True(legal.IsInSubScreen && Shown("PrivoScreen", legal));
            Legal(Header.EPrivacy);
            Assert.True(Shown("EPrivacyScreen", legal) && !Shown("PrivoScreen", legal));
            // Walks every id from options-opened to contact-clicked. Click asserts that each one
            // is consumed, which relies on these enum values being contiguous.
            for (CsMessageEventId id = LEGAL_TERMS_OPTIONS_SCREEN_OPENED; id <= LEGAL_TERMS_CONTACT_BUTTON_CLICKED; id++)
            {
                Click(id);
            }
        }

        /// <summary>
        /// From settings while in a sub screen, Back fires a LEGAL_TERMS trigger. From settings
        /// otherwise, it fires SETTINGS. From the game, the last trigger's value is compared with
        /// SCENE.
        /// </summary>
        [Theory]
        [InlineData(true, true, LEGAL_TERMS)]
        [InlineData(true, false, SETTINGS)]
        [InlineData(false, false, SCENE)]
        public void BackLeavesASubScreenFirstThenTheSceneForTheOneBefore(bool fromSettings, bool inSubScreen, ParameterUtil next)
        {
            LegalTermsSceneStateUiController legal = EnterLegalTerms(fromSettings);
            if (inSubScreen)
            {
                Legal(Header.EPrivacy);
            }

            Click(LEGAL_TERMS_BACK_BUTTON_CLICKED);

            // Back always leaves the sub screen, whichever row runs.
            Assert.False(legal.IsInSubScreen);
            Assert.Equal(next, (ParameterUtil)states.Triggers.Last().Value);
        }
    }
}
