/*
 * Drives the level-tree map scene through the scene-state manager. Each test calls Open, which
 * builds a fresh scene, registers the map controller under SCENE/MAP, stores the unlocked level,
 * pins every clock to one fixed instant and enters the map. Open then clears the recorded
 * triggers, so assertions see only what the test itself caused. Tests send message events or
 * advance engine frames, then check the fired triggers (read through Fired as parameter/value
 * pairs), private UI fields read by name through Get, and PlayerPrefs. Dispose resets the static
 * flags and delegates that tests change, because static state stays in the process between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MideNoUIFW;
using Renrebex.ColorSwitch;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.GameLogic.Board;
using Renrebex.ColorSwitch.Gameplay.Audio;
using Renrebex.ColorSwitch.Messaging;
using Renrebex.ColorSwitch.Model;
using Renrebex.ColorSwitch.Push;
using Renrebex.ColorSwitch.Rewards.Video;
using Renrebex.ColorSwitch.States.Dialogs;
using Renrebex.ColorSwitch.States.Scene;
using Renrebex.ColorSwitch.Tutorial;
using Renrebex.ColorSwitch.UI.LevelTree;
using Renrebex.ColorSwitch.Utils;
using Renrebex.Common;
using Renrebex.Logic;
using Renrebex.UI;
using Starlite.Raven;
using UIProject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using M = Renrebex.ColorSwitch.CsMessageEventId;
using P = Renrebex.ColorSwitch.ParameterUtil;
using static Renrebex.ColorSwitch.CsMessageEventId;
using static Renrebex.ColorSwitch.ParameterUtil;

namespace ColorSwitch.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so every test starts
    /// from its own Open.
    /// </summary>
    public class MapTests : IDisposable
    {
        /// <summary>
        /// Shorthand for the arrow and Angela message ids used by the dragging, voting and
        /// world-loading tests.
        /// </summary>
        const M Right = LEVEL_TREE_SCROLL_VIEW_RIGHT_ARROW_BUTTON_CLICKED, Left = LEVEL_TREE_SCROLL_VIEW_LEFT_ARROW_BUTTON_CLICKED;
        const M Angela = LEVEL_TREE_ANGELA_BUTTON_CLICKED, Quit = LEVEL_TREE_ANGELA_QUIT_GAME_BUTTON_CLICKED;
        /// <summary>
        /// Open makes all three clocks return this instant, and timer keys are saved relative to
        /// it, so countdown texts such as "01:30" stay the same on every run.
        /// </summary>
        static readonly DateTime Now = new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Set by Open and null until it runs. A test that calls Open twice replaces all three.
        /// </summary>
        Main Main;
        SceneStateManager States;
        LevelTreeSceneStateController Map;
        /// <summary>
        /// Ui, View and Areas are read again on every access, so after a second Open they point at
        /// the new scene and not the old one.
        /// </summary>
        LevelTreeSceneStateUiController Ui => Map.UiController;
        /// <summary>
        /// Private fields are read by their exact names, so renaming ScrollViewController or Areas
        /// in the UI controller breaks these tests.
        /// </summary>
        ScrollViewController View => Get<ScrollViewController>(Ui, "ScrollViewController");
        Dictionary<int, LevelAreaInstance> Areas => Get<Dictionary<int, LevelAreaInstance>>(Ui, "Areas");
        (int, int)[] Fired => States.Triggers.Select(t => (t.Parameter, t.Value)).ToArray();

        /// <summary>
        /// Gives expected triggers the same (int, int) shape that Fired produces, so the tuples
        /// compare equal in Assert.Equal.
        /// </summary>
        static (int, int) T(P parameter, P value) => ((int)parameter, (int)value);
        static X Get<X>(object o, string field) => EngineLoop.Get<X>(o, field);
        /// <summary>
        /// Stores the time in the round-trip "o" format under the given key. The refill,
        /// unlimited-lives and roulette tests seed their timers this way.
        /// </summary>
        static void Save(string key, DateTime time) => PlayerPrefs.SetString(key, time.ToString("o"));
        /// <summary>
        /// Returns whether the manager reported the event as handled. The button theory asserts
        /// this is true.
        /// </summary>
        bool Send(M id, int i = 0, object data = null) => States.SendMessageEvent(new MessageEvent((int)id, i, data));
        /// <summary>
        /// Binds a state to a parameter value on a layer. The restore dialog test uses the DIALOG
        /// layer instead of SCENE.
        /// </summary>
        void Register(P p, P v, P layer, SceneStateBehaviour state) => States.Register((int)p, (int)v, (int)layer, state);
        void Trigger(P p, P v, object data = null) => States.SetParameterIntTrigger((int)p, (int)v, data);

        // The scene with level `level` unlocked and the clocks set; the map entered.
        void Open(int level, LevelTreeSceneStateControllerData data = null, Action setup = null)
        {
            Main = Scene.Start();
            States = SceneStateManager.Instance;
            // The tutorial and audio managers exist before the map is entered. The first test
            // reads the music state from GameAudioManager.Instance.
            EngineLoop.Create<TutorialManager>();
            EngineLoop.Create<GameAudioManager>();
            Map = EngineLoop.Create<LevelTreeSceneStateController>();
            Register(SCENE, MAP, SCENE, Map);
            PlayerPrefs.SetInt(LevelManager.UnlockedLevelKey, level);
            // A chained assignment that points the game logic, video reward and sign-in clocks at
            // the same fixed instant.
            Main.MainGameLogic.UtcNow = Main.VideoRewardManager.UtcNow = SignInMgr.Instance.Now = () => Now;
            // Setup runs after the clocks are set and before the map is entered. Anything it
            // seeds, such as lives, timers or registered dialogs, is already present when the map
            // reads it on entry.
            setup?.Invoke();
            // With no data given, the map is entered as if the current level had just been played.
            Trigger(SCENE, MAP, data ?? new LevelTreeSceneStateControllerData { CurrentLevelPlayed = true });
            // Entering the map fires triggers of its own. Clearing them here keeps Fired limited
            // to what the test causes afterwards.
            States.Triggers.Clear();
        }

        public void Dispose()
        {
            // Undoes the static state that tests change: the offline runs of the button theory,
            // the app quit requested in the Angela test, the pending update banner, the sign-in
            // clock, the map's delegates and the record of shown forms.
            AppPlugin.IsNetworkAvailable = true;
            AppPlugin.QuitRequested = CanOpenDialogManager.UpdateBannerPending = false;
            SignInMgr.Instance.Now = () => DateTime.Now;
            TempEventManager.delegateShowRedPointEvent = TempEventManager.delegateRefreshScrollViewEvent = null;
            UIManager.GetInstance().ShownForms.Clear();
        }

        [Fact]
        public void EnteringCentresOnTheCurrentWorldAndLeavingUndoesIt()
        {
            // The setup seeds one unclaimed achievement, which should light the menu red point,
            // and three messages, which should set the count text to "3".
            Open(8, setup: () =>
            {
                PlayerPrefs.SetInt(AchievementRedPoint.UnclaimedKey, 1);
                Main.MessagingManager.Messages.AddRange(Enumerable.Repeat(new CsMessage(null, "LIFE_GIVE"), 3));
            });
            // With level 8 unlocked the view holds four worlds and centres on index 1, the world
            // holding level 8.
            Assert.Equal((4, 1), (View.Count, View.TargetIndex));
            EngineLoop.Frame();
            // After one frame, worlds 0 to 2 are shown and world 3 is not.
            Assert.Equal(new[] { true, true, true, false }, Areas.OrderBy(a => a.Key).Select(a => a.Value.IsShown));
            Assert.Equal("3", Get<Text>(Ui, "MessagesCountText").text);
            Assert.True(Main.AdManager.BannerShown && Get<GameObject>(Map, "MenuRedPoint").activeSelf);
            Assert.Equal(new[] { "SignInUI" }, UIManager.GetInstance().ShownForms);
            Assert.Equal(1, GameAudioManager.Instance.MusicStateMachine.GetIntParameter(4));

            RestoreProxySceneStateController proxy = EngineLoop.Create<RestoreProxySceneStateController>();
            Register(SCENE, RESTORE, SCENE, proxy);
            // The pre-game gets three boosters marked as in the pre-game. This lets the map hand
            // over to GAME later in the test.
            Register(SCENE, GAME, SCENE, EngineLoop.Create<PreGameSceneStateController>(null, null, s => EngineLoop.Set(s, "Boosters", Enumerable.Range(0, 3).Select(i => new BoosterData { IsInPregame = true, TutorialPrefKey = "tutorial" + i }).ToList())));
            Main.LevelManager.CurrentScrollWorldIndex = 3;
            Trigger(SCENE, RESTORE);
            Assert.Equal(3, Main.LevelManager.CurrentScrollWorldIndex);
            Trigger(SCENE, MAP);
            Assert.NotNull(Ui.GetLevelTransform(8));
            Trigger(SCENE, GAME, Main.LevelManager.CurrentLevel);
            // Of these event ids, only 100 and 101 keep a single listener, and those belong to the
            // pre-game. The map has removed every listener it added.
            Assert.All(new[] { 100, 101, 102, 103, 104, 300, 301, 302, 303, 304 }, id => Assert.Equal(id < 102 ? 1 : 0, Main.EventBus.ListenerCount(id))); // 100, 101: the pre-game's own
            // Every callback the map set is cleared when it leaves. The ?? chain is null only if
            // all five are null.
            Assert.Null(Main.VideoRewardManager.OnVideoClipCompletionAction ?? TempEventManager.delegateShowRedPointEvent ?? TempEventManager.delegateRefreshScrollViewEvent
                ?? View.OnSnappingEnded ?? (Delegate)Get<VotingUiController>(Ui, "VotingUiController").OnShowNextWorld);
            Assert.False(Main.AdManager.BannerShown || View.GetScrollRect().onValueChanged.ListenerCount > 0);
            Assert.Equal(1, Main.LevelManager.CurrentScrollWorldIndex);
            Assert.Equal(T(LEVEL_TREE, CLOSE_MAP), Fired.Last());
        }

        /// <summary>
        /// A locked level button answers a click with false and fires nothing. The unlocked one
        /// starts its level.
        /// </summary>
        [Fact]
        public void ClickingAnUnlockedLevelButtonStartsThatLevel()
        {
            Open(8);
            Assert.False(Ui.GetLevelTransform(9).GetComponent<SequenceMessageEventActionButton>().Click());
            Assert.True(Ui.GetLevelTransform(8).GetComponent<SequenceMessageEventActionButton>().Click());
            Assert.Equal(T(SCENE, GAME), Fired.Single());
            GameData game = (GameData)States.Triggers[0].Data;
            // Display level 8 is world 1, stage 0, level 1, on the beach background.
            Assert.Equal((1, 0, 1, 8, BackgroundTextureType.Beach), (game.WorldIndex, game.StageIndex, game.LevelIndex, game.DisplayLevel, game.Background));
            // The game data carries the same LevelData instance that the level manager holds, not
            // a copy.
            Assert.Same(Main.LevelManager.Level(1, 0, 1), game.LevelData);
        }

        /// <summary>
        /// With 0 lives and no unlimited time, a level click offers lives. Unlimited time lets the
        /// level start. The gems button offers lives when 3 lives are left but fires nothing while
        /// lives are unlimited.
        /// </summary>
        [Theory]
        [InlineData(0, false, LEVEL_TREE_LEVEL_BUTTON_CLICKED, LIFE_PURCHASE_NOTIFICATION)]
        [InlineData(0, true, LEVEL_TREE_LEVEL_BUTTON_CLICKED, GAME)]
        [InlineData(3, false, MAIN_TO_GEMS, LIFE_PURCHASE_NOTIFICATION)]
        [InlineData(0, true, MAIN_TO_GEMS, null)]
        public void LivesChooseBetweenTheLevelAndTheLifePurchaseDialog(int lives, bool unlimited, M id, P? expected)
        {
            Open(8, setup: () =>
            {
                PlayerPrefs.SetInt(MainGameLogic.LivesKey, lives);
                Save(MainGameLogic.RefillStartKey, Now);
                // Unlimited lives end one hour after Now, or ended one hour before it, which
                // chooses whether they are active.
                Save(MainGameLogic.UnlimitedLivesEndKey, Now.AddHours(unlimited ? 1 : -1));
            });
            Send(id, 0, new LevelButtonData { WorldIndex = 1, DisplayLevel = 7 });
            // A null expected value means that no trigger may fire at all.
            Assert.Equal(expected == null ? new int[0] : new[] { (int)expected }, Fired.Select(t => t.Item2));
            LifePurchaseDialogStateData offer = States.Triggers.SingleOrDefault().Data as LifePurchaseDialogStateData;
            // The offer carries the current life count only in the dialog case. In the other cases
            // no offer data exists.
            Assert.Equal(expected == LIFE_PURCHASE_NOTIFICATION ? lives : null, offer?.Lives);
        }

        [Fact]
        public void ArrowsMoveWhileDraggingAndAngelaVotesOrQuits()
        {
            Open(8);
            VotingUiController voting = Get<VotingUiController>(Ui, "VotingUiController");
            GameObject panel = Get<GameObject>(voting, "Panel");
            // The scene binds the end of the panel's hide to clear the flag.
            Get<RavenSequence>(voting, "HideSequence").e_OnEndDelegate += s => Ui.SetVotingAnimation(false);
            Func<bool> busy = () => Ui.IsVoting || panel.activeSelf || Ui.VotingAnimationPlaying;

            Send(Angela);
            Assert.True(Ui.IsVoting && panel.activeSelf);
            // Angela sent with data 3 while voting rates world 1, and the stored rating then reads
            // 4.
            Send(Angela, 3);
            Assert.Equal(4, OutfitRatingHelper.GetRating(1));
            // Quitting while the vote is open closes the panel within 70 frames and does not quit
            // the app.
            Send(Quit);
            EngineLoop.Frames(70);
            Assert.False(busy() || AppPlugin.QuitRequested);

            // Opening the vote and quitting without voting leaves the rating of world 1 at 4.
            Send(Angela);
            Send(Quit);
            EngineLoop.Frames(70);
            Assert.False(busy());
            Assert.Equal(4, OutfitRatingHelper.GetRating(1));

            // After one Right the view is on world 2, and its rating reads 3 straight after the
            // quit.
            Send(Right);
            Send(Angela);
            Send(Quit);
            Assert.Equal(3, OutfitRatingHelper.GetRating(2));
            EngineLoop.Frames(70);
            // A Quit with no vote open requests that the app quit.
            Send(Quit);
            Assert.True(AppPlugin.QuitRequested);
            // Left from world 2 reaches world 1. The second Left, sent with dragging disabled, is
            // ignored, so the target stays 1.
            Send(Left);
            Ui.DragEnabled = false;
            Send(Left);
            Assert.Equal(1, View.TargetIndex);
            Ui.DragEnabled = true;
            // Three Rights from world 1 stop at index 3, the last of the four worlds. Angela still
            // opens the vote there.
            Send(Right);
            Send(Right);
            Send(Right);
            Send(Angela);
            Assert.Equal(3, View.TargetIndex);
            Assert.True(Ui.IsVoting);
        }

        /// <summary>
        /// Each row gives a message id, network state and roulette delay, and the single trigger
        /// expected. With no network, news and play only show the no-connection notification. Play
        /// opens the roulette dialog when the timer has run out (delay 0) and the roulette scene
        /// while 60 seconds are left.
        /// </summary>
        [Theory]
        [InlineData(MAIN_TO_SCORE, true, 0, LEVEL_TREE, UPDATE_ACHIEVEMENT_UI)]
        [InlineData(MAIN_TO_BACK, true, 0, SCENE, CLOSE_MAP)]
        [InlineData(LEVEL_TREE_GOLD_BUTTON_CLICKED, true, 0, IAP, OPEN_IAP)]
        [InlineData(LEVEL_TREE_MESSAGE_OPENED_BY_BUTTON_CLICK, true, 0, SCENE, MESSAGE_ON_CLICK)]
        [InlineData(LEVEL_TREE_RANKING_BUTTON_CLICKED, true, 0, LEVEL_TREE, OPEN_RANKING)]
        [InlineData(START_EDITION, true, 0, LEVEL_TREE, EDIT)]
        [InlineData(MOTION_STATE, true, 0, LEVEL_TREE, MOTION)]
        [InlineData(LEVEL_TREE_NEWS_BUTTON_CLICKED, true, 0, HOME_PAGE, OPEN_NEWS)]
        [InlineData(LEVEL_TREE_NEWS_BUTTON_CLICKED, false, 0, NOTIFICATION, NOTIFICATION_DIALOG_TYPE)]
        [InlineData(MAIN_TO_PLAY, true, 0, HOME_PAGE, ROULETTE_DIALOG)]
        [InlineData(MAIN_TO_PLAY, true, 60, SCENE, ROULETTE)]
        [InlineData(MAIN_TO_PLAY, false, 0, NOTIFICATION, NOTIFICATION_DIALOG_TYPE)]
        public void EachButtonSetsItsTriggerAndWithoutNetworkNewsAndRouletteOnlyNotify(M id, bool network, int rouletteSeconds, P parameter, P value)
        {
            // Saves the roulette timer end rouletteSeconds after Now before entering, so the map
            // reads it on entry.
            Open(8, setup: () => Save(VideoRewardManager.RouletteTimerEndKey, Now.AddSeconds(rouletteSeconds)));
            AppPlugin.IsNetworkAvailable = network;
            Assert.True(Send(id));
            Assert.Equal(T(parameter, value), Fired.Single());
            // Only an online play click logs the "ButtonClick LevelTree" video offers event.
            Assert.Equal(network && id == MAIN_TO_PLAY, Main.VideoOffersBqEventHelper.Events.Contains("ButtonClick LevelTree"));
        }

        [Fact]
        public void MenuFormsTipsAndAWatchedVideo()
        {
            Open(8);
            Vector3 at = new Vector3(1, 2, 0);
            // The menu button is moved to a known world point. The menu dialog must get that point
            // converted to viewport space by the UI camera.
            Get<GameObject>(Map, "MenuButton").transform.position = at;
            Send(LEVEL_TREE_MENU_BUTTON_CLICKED);
            Assert.Equal(Get<Camera>(Map, "UiCamera").WorldToViewportPoint(at), ((MenuDialogStateData)States.Triggers.Single().Data).ButtonViewportPoint);

            // The achievement click shows the achievement form. The task click shows a tip instead
            // of a form. The store click shows the sign-in form again.
            Send(LEVEL_TREE_SCROLL_MENU_ACHIEVEMENT_CLICK);
            Send(TASK_STATE);
            Send(STORE_STATE);
            Assert.Equal(new[] { "SignInUI", "AchievementUI", "SignInUI" }, UIManager.GetInstance().ShownForms);
            GameObject tips = Get<GameObject>(Ui, "TipsLayer");
            Assert.Equal("任务功能尚未开放，敬请期待", tips.GetComponentInChildren<Text>().text);
            // The tip is removed from the tips layer within 80 frames.
            EngineLoop.Frames(80);
            Assert.Null(tips.GetComponentInChildren<Text>());

            // Calling the completion callback the map installed enters the roulette and logs the
            // "Complete LevelTree" event.
            Main.VideoRewardManager.OnVideoClipCompletionAction();
            Assert.Equal(T(SCENE, ROULETTE), Fired.Last());
            Assert.Equal("Complete LevelTree", Main.VideoOffersBqEventHelper.Events.Last());
        }

        [Fact]
        public void EachFrameOpensOneThingInPriorityOrder()
        {
            Open(8, setup: () =>
            {
                // A restore dialog answers LEVEL_TREE/RESTORE on the DIALOG layer. The setup makes
                // a restore, the update banner and auto news all pending at once.
                Register(LEVEL_TREE, RESTORE, DIALOG, EngineLoop.Create<RestoreStateDialogStateController>());
                Main.UserStateRestoreHelper.OnRestoreCheckDone(new RestoreDialogStateData());
                CanOpenDialogManager.UpdateBannerPending = Main.AutoNewsManager.HasAutoNews = true;
            });
            // After two frames only the restore has opened. The update and the news wait behind
            // it.
            EngineLoop.Frames(2);
            Assert.Equal(new[] { T(LEVEL_TREE, RESTORE) }, Fired);
            // Registering nothing for DIALOG 0 and triggering it stands in for the dialog closing.
            States.Register((int)DIALOG, 0, (int)DIALOG, null); // the restore dialog closes
            States.SetParameterIntTrigger((int)DIALOG, 0);
            EngineLoop.Frame();
            // Once the dialog is closed, no dialog is marked active and one re-centre is pending.
            // The update opens next, at index 2 after the restore and the DIALOG trigger.
            Assert.Equal((false, 1), (Get<bool>(Ui, "IsAnyDialogActive"), Get<int>(Ui, "ReCentersPending")));
            Assert.Equal(T(HOME_PAGE, OPEN_UPDATE), Fired[2]);

            Open(8, setup: () => CanOpenDialogManager.UpdateBannerPending = Main.AutoNewsManager.HasAutoNews = true);
            // A custom level waits for the update to open first, then starts the game on the
            // following frame. News opens only after the custom level is cleared.
            EngineLoop.Set(Map, "CustomLevel", Main.LevelManager.Level(0, 0, 0));
            EngineLoop.Frame();
            Assert.Equal(new[] { T(HOME_PAGE, OPEN_UPDATE) }, Fired);
            EngineLoop.Frame();
            Assert.Equal(new[] { T(HOME_PAGE, OPEN_UPDATE), T(SCENE, GAME) }, Fired);
            EngineLoop.Set(Map, "CustomLevel", null);
            EngineLoop.Frames(2);
            Assert.Equal(T(HOME_PAGE, OPEN_NEWS), Fired.Skip(2).Single());
            // The push prompt is never shown on this path.
            Assert.Equal(0, PlayerPrefs.GetInt(PushManager.PromptShownKey));
        }

        [Fact]
        public void TheRouletteCountdownRefreshesOnlyWhenItsShownTimeMoves()
        {
            DateTime clock = Now;
            Open(8, setup: () => Save(VideoRewardManager.RouletteTimerEndKey, Now.AddSeconds(90)));
            // Replaces the fixed clock after Open, so the test can move time while the map runs.
            Main.VideoRewardManager.UtcNow = () => clock;
            GameObject button = Get<GameObject>(Ui, "RouletteButton");
            Text text = Get<Text>(Ui, "RouletteCountdownText");
            EngineLoop.Frames(2);
            Assert.True(button.activeSelf);
            Assert.Equal("01:30", text.text);

            // Blanking the text shows whether a frame rewrites it. At 0.05 seconds the shown time
            // has not moved.
            text.text = "";
            clock = Now.AddSeconds(0.05);
            EngineLoop.Frame();
            // While the menu dialog is open, a frame at 5 seconds does not refresh the countdown.
            // The first frame after the menu closes shows "01:25", which is 90 - 5 seconds.
            Main.EventBus.Raise(EventId.MENU_DIALOG_OPEN);
            clock = Now.AddSeconds(5);
            EngineLoop.Frame();
            Assert.Equal("", text.text);
            Main.EventBus.Raise(EventId.MENU_DIALOG_CLOSE);
            EngineLoop.Frame();
            Assert.Equal("01:25", text.text);

            // At 90 seconds, with a video available, the button shows its flare and hides the
            // countdown label.
            Main.VideoRewardManager.IsVideoAvailable = true;
            clock = Now.AddSeconds(90);
            EngineLoop.Frame();
            Assert.True(button.activeSelf && Get<GameObject>(Ui, "RouletteFlare").activeSelf);
            Assert.False(Get<GameObject>(Ui, "RouletteCountdownLabel").activeSelf);
        }

        /// <summary>
        /// The button shows at level 4 only when the game wall is enabled, and never at level 3.
        /// </summary>
        [Theory]
        [InlineData(3, true, false)]
        [InlineData(4, true, true)]
        [InlineData(4, false, false)]
        public void TheGamewallButtonShowsFromLevelFour(int level, bool enabled, bool shown)
        {
            Open(level, setup: () => Main.PublisherHelper.GameWallEnabled = enabled);
            Assert.Equal(shown, Get<GameObject>(Ui, "GamewallButton").activeSelf);
        }

        /// <summary>
        /// Rows give the unlocked level, whether it was played, the previous level (0 for none),
        /// the level-up and world-up flags, and the expected world index and push-prompt value.
        /// </summary>
        [Theory]
        [InlineData(8, true, 0, false, false, 1, 1)]
        [InlineData(8, false, 0, false, false, 1, 1)]
        [InlineData(7, true, 6, false, false, 1, 1)]
        [InlineData(7, false, 6, false, false, 0, 1)]
        [InlineData(7, true, 0, true, true, 0, 0)]
        [InlineData(8, true, 0, true, false, 1, 0)]
        public void TheEntryDataChoosesTheWorldToCentreAndHoldsThePushPromptAfterALevelUp(int level, bool played, int previousLevel, bool levelUp, bool worldUp, int world, int pushAsked)
        {
            Open(level, new LevelTreeSceneStateControllerData
            {
                CurrentLevelPlayed = played,
                CompleteLevelInfo = new CompleteLevelInfo { LevelUp = levelUp, WorldUp = worldUp },
                PreviousGameData = previousLevel == 0 ? null : new LevelManager().LevelAt(previousLevel)
            });
            EngineLoop.Frame();
            Assert.Equal((world, pushAsked), (View.TargetIndex, PlayerPrefs.GetInt(PushManager.PromptShownKey)));
        }

        // The map entered after winning level `won`, as the post-game state leaves the level manager.
        void OpenAfterWinning(int won)
        {
            // A win unlocks the next level. A world-up happens when the won level is a multiple of
            // 6, for example 12 but not 9.
            Open(won + 1, new LevelTreeSceneStateControllerData
            {
                CompleteLevelInfo = new CompleteLevelInfo { LevelUp = true, WorldUp = won % 6 == 0 },
                PreviousGameData = new LevelManager().LevelAt(won)
            });
        }

        [Fact]
        public void ALevelUpMovesThePlayerToTheNewLevelAndThenGivesTheWonStagesPiece()
        {
            // Winning 9 unlocks 10, so the previous button is 9 and the current button is 10.
            OpenAfterWinning(9);
            RavenSequence unlock = Get<RavenSequence>(Ui, "LevelUnlockSequence");
            CharacterUiController character = Ui.GetModelImageAtIndex(1);
            Assert.Equal((9, 10), (Ui.PreviousLevelButton.Data.DisplayLevel, Ui.CurrentLevelButton.Data.DisplayLevel));
            // The unlock sequence has played once with NoUnlock false, and the player figure on
            // the previous button is at its "Show" label.
            Assert.Equal((1, false, "Show"), (unlock.PlayCount, unlock.Parameters["NoUnlock"], Ui.PreviousLevelButton.PlayerUiController.Sequence.LastLabel));
            Assert.Same(Ui.CurrentLevelButton.ContainerLocked, unlock.Parameters["CurrentBtnLocked"]);
            Assert.Equal(0, character.Pieces);
            EngineLoop.Frames(40);
            // After 40 frames the won stage's piece has been given, the unlock has not replayed,
            // and the push prompt has been asked.
            Assert.Equal((1, 1, 1), (character.Pieces, unlock.PlayCount, PlayerPrefs.GetInt(PushManager.PromptShownKey)));
            Assert.False(Ui.Data.CompleteLevelInfo.LevelUp || Ui.IsLevelUpAnimated);
        }

        [Fact]
        public void AWorldUpOpensTheVoteAfterTheWorldSequenceAndTheVoteMovesToTheNextWorld()
        {
            OpenAfterWinning(12);
            // The view stays on world 1 while the world-up plays.
            Assert.Equal(1, View.TargetIndex);
            // The vote is not open after 25 frames but is open after 65. By then the world-up has
            // finished and world 1 shows 2 pieces.
            EngineLoop.Frames(25);
            Assert.False(Ui.IsVoting);
            EngineLoop.Frames(40);
            Assert.True(Ui.IsVoting && !Ui.IsWorldUp);
            Assert.Equal(2, Ui.GetModelImageAtIndex(1).Pieces);
            // Voting 1 stores rating 2. Within 70 frames the view moves to world 2 and world 1's
            // pieces drop to 0.
            Send(Angela, 1);
            EngineLoop.Frames(70);
            Assert.Equal((2, 2, 0), (View.TargetIndex, OutfitRatingHelper.GetRating(1), Ui.GetModelImageAtIndex(1).Pieces));
        }

        [Fact]
        public void OnlyWorldsWithinTwoOfAShownOneStayLoaded()
        {
            // With level 20 unlocked, worlds 1 to 3 are loaded after the first frame.
            Open(20);
            EngineLoop.Frame();
            Assert.Equal(new[] { 1, 2, 3 }, Areas.Keys.OrderBy(k => k));
            LevelAreaInstance far = Areas[3];
            // After two Lefts, worlds 0 to 2 are loaded.
            Send(Left);
            EngineLoop.Frame();
            Send(Left);
            EngineLoop.Frame();
            Assert.Equal(new[] { 0, 1, 2 }, Areas.Keys.OrderBy(k => k));
            // World 3 has left the set but is not yet clean, and world 0 is still loading. One
            // more frame finishes both.
            Assert.False(far.IsClean || !Areas[0].IsLoading);
            EngineLoop.Frame();
            Assert.True(far.IsClean && !Areas[0].IsLoading);
            Assert.NotNull(Ui.GetLevelTransform(6));
        }

        [Fact]
        public void AWorldPreloadedHiddenIsActiveOnceWhenSwipedToAndNotOnceHidden()
        {
            // A visible radius of 0 makes the view keep only world 3, the current one, active,
            // with world 2 preloaded after it.
            Open(20, setup: () => View.VisibleRadius = 0);
            EngineLoop.Frame();
            List<LevelAreaInstance> active = Get<List<LevelAreaInstance>>(Ui, "ActiveAreas");
            Assert.Equal(new[] { 3, 2 }, active.Select(a => Areas.First(p => p.Value == a).Key));
            Send(Left);
            EngineLoop.Frame();
            // Swiping to world 2 must not add it to the active list a second time.
            Assert.Equal(active.Distinct(), active);
            Send(Right);
            EngineLoop.Frame();
            // After swiping back, world 2 is no longer active.
            Assert.DoesNotContain(Areas[2], active);
        }

        /// <summary>
        /// 0 messages hide the badge and leave the text empty. 7 shows "7". 100 is capped at "99+".
        /// </summary>
        [Theory]
        [InlineData(0, false, "")]
        [InlineData(7, true, "7")]
        [InlineData(100, true, "99+")]
        public void TheMessagesBadgeShowsTheCountUpTo99Plus(int count, bool shown, string text)
        {
            Open(8);
            Main.EventBus.Raise((int)CsEventType.MessagesUpdated, Enumerable.Repeat(new CsMessage(null, "LIFE_GIVE"), count).ToList());
            Assert.Equal(shown, Get<GameObject>(Ui, "MessagesCountBadge").activeSelf);
            Assert.Equal(text, Get<Text>(Ui, "MessagesCountText").text);
        }
    }
}
