/*
 * Controls the level-tree (map) scene. On entry it hides the game board, subscribes to
 * video-reward, red-point, scroll-view and event-bus notifications, sets the music mode and shows
 * the banner ad. OnStateExit undoes those subscriptions and raises a close-map trigger. While the
 * scene is active, each pre-update checks in a fixed priority order for a restore dialog, an
 * update banner, a custom level, auto news and a push-subscribe prompt, and stops at the first one
 * that fires. UI messages from the level tree, such as level buttons, menu, news, roulette and
 * voting, become scene-manager triggers or UI controller calls.
 */
using System.Collections.Generic;
using Renrebex.Common;
using Renrebex.Logic;
using UnityEngine;

namespace Renrebex.ColorSwitch.States.Scene
{
    public class LevelTreeSceneStateController : CommonSceneStateController<LevelTreeSceneStateUiController, Logic.SceneStatePersistentData>
    {
        /// <summary>
        /// When non-null, OnPreUpdate starts a game with this level on every pre-update before news
        /// or push prompts are considered.
        /// </summary>
        private GameLogic.CSLevelData CustomLevel;
        /// <summary>
        /// Set once auto news has been triggered, so later pre-updates skip the push-subscribe
        /// prompt; reset on every state entry.
        /// </summary>
        private bool NewsOpening;

        /// <summary>
        /// The menu button's world position is converted through UiCamera into viewport coordinates
        /// for the menu dialog data.
        /// </summary>
        [SerializeField]
        private GameObject MenuButton;

        [SerializeField]
        private Camera UiCamera;
        [SerializeField]
        private GameObject MenuRedPoint;
        /// <summary>
        /// Returns the runtime type name, so a subclass reports its own name rather than this
        /// class's.
        /// </summary>
        public string Tag
        {
            get
            {
                return GetType().Name;
            }
        }

        protected override void OnStateEnter(System.Type previousStateType, object userData)
        {
            // The board can stay loaded behind the map; it is hidden here and shown again on exit
            // only when the next state is PreGame.
            if (GameLogic.Board.GameManager.Instance != null)
            {
                GameLogic.Board.GameManager.Instance.ToggleGameScene(false);
                Manager<Tutorial.TutorialManager>.Instance.OnTutorialTrigger(Logic.TutorialSM.Enum.TutorialTriggerTypeEnum.OnLevelRestart);
            }

            // Each subscription made on entry has a matching removal in OnStateExit; adding one
            // without removing it would leave handlers on a finished state.
            Manager<Main>.Instance.VideoRewardManager.OnVideoClipCompletionAction += OnVideoWatched;

            // Subscribed before the delegate is invoked at the end of this method, so the menu red
            // point is refreshed on entry.
            TempEventManager.delegateShowRedPointEvent += RefreshMenuRedPoint;
            NewsOpening = false;

            CheckAndSetTestMode();

            // Data passed by the previous state (for example level-complete info) is used when it
            // has the right type; otherwise fresh default data is used, so UiController.Data is
            // never null after entry.
            LevelTreeSceneStateControllerData levelTreeData = userData as LevelTreeSceneStateControllerData;
            if (levelTreeData != null)
            {
                UiController.Data = levelTreeData;
            }
            else
            {
                UiController.Data = new LevelTreeSceneStateControllerData();
            }

            Manager<Gameplay.Audio.GameAudioManager>.Instance.MusicStateMachine.SetIntTriggerParameter((int)Gameplay.Audio.GameAudioMusicMachine.Parameter.INT_GAME_MODE, (int)Gameplay.Audio.GameAudioMusicMachine.Parameter.VALUE_GAME_MODE_LEVELTREE);

            Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.SocialFriendsLoaded, OnSocialUsersReloaded);
            Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.GridIapRefreshBalance, OnGridIapRefresh);
            Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.MessagesUpdated, ReceivedMessages);
            Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.ShowBanner, OnShowBanner);
            Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.HideBanner, OnHideBanner);

            Manager<Main>.Instance.AdManager.ShowBanner(true);
            TempEventManager.delegateRefreshScrollViewEvent += RefreshScrollViewUi;
            RefreshMessagesUi();
            // Seeds the message count with the messages already held, since MessagesUpdated only
            // fires on later changes.
            ReceivedMessages(Manager<Main>.Instance.MessagingManager.Messages);
            Manager<Main>.Instance.FacebookLoginPopupManager.LoginAttemptDoneThisSession = true;

            // The message button wobbles to draw attention while the user is not logged in to the
            // social network; it stops when the message screen is opened by button click.
            if (!Manager<Main>.Instance.SocialNetwork.SocialHelper.LoggedIn)
            {
                UiController.WobbleMessageButton(true);
            }


            UIProject.SignInMgr.Instance.checkSignOpen();

            // The base entry runs after all setup above, so base logic sees UiController.Data
            // already assigned.
            base.OnStateEnter(previousStateType, userData);

            // Invokes every subscriber of the shared delegate, including RefreshMenuRedPoint added
            // earlier; the null check covers the case of no subscribers.
            if (TempEventManager.delegateShowRedPointEvent != null)
            {
                TempEventManager.delegateShowRedPointEvent();
            }
        }
        private void OnShowBanner(object msg)
        {
            Manager<Main>.Instance.AdManager.ShowBanner(true);
        }
        private void OnHideBanner(object msg)
        {
            Manager<Main>.Instance.AdManager.ShowBanner(false);
        }

        /// <summary>
        /// On resume (pause is false) the banner is shown again, but only when both ads and the
        /// banner are enabled; pausing does nothing here.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                if (Manager<Main>.Instance.AdManager.AdsEnabled && Manager<Main>.Instance.AdManager.BannerEnabled)
                {
                    Manager<Main>.Instance.AdManager.ShowBanner(true);
                }
            }
            
        }
        protected override void OnStateExit(System.Type nextStateType)
        {
            // Mirrors the hide in OnStateEnter: the board becomes visible again only when play is
            // about to start.
            if (GameLogic.Board.GameManager.Instance != null && nextStateType == typeof(States.Scene.PreGameSceneStateController))
            {
                GameLogic.Board.GameManager.Instance.ToggleGameScene(true);
            }

            base.OnStateExit(nextStateType);

            Manager<Main>.Instance.VideoRewardManager.OnVideoClipCompletionAction -= OnVideoWatched;

            TempEventManager.delegateShowRedPointEvent -= RefreshMenuRedPoint;

            Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.SocialFriendsLoaded, OnSocialUsersReloaded);
            Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.GridIapRefreshBalance, OnGridIapRefresh);
            Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.MessagesUpdated, ReceivedMessages);

            // The banner is hidden before the banner listeners are removed, so a ShowBanner event
            // cannot bring it back after exit.
            Manager<Main>.Instance.AdManager.ShowBanner(false);
            
            Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.ShowBanner, OnShowBanner);
            Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.HideBanner, OnHideBanner);
            TempEventManager.delegateRefreshScrollViewEvent -= RefreshScrollViewUi;

            Renrebex.UI.WebImageManager.UnloadTextures();

            // Raised after every listener is removed, telling the scene manager the map is
            // closing.
            Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.CLOSE_MAP);
        }

        /// <summary>
        /// Shows the red dot when the achievement check reports something to claim and hides it
        /// otherwise.
        /// </summary>
        private void RefreshMenuRedPoint()
        { 
            if(AchievementRedPoint.JudgeAchievement())
            {
                MenuRedPoint.SetActive(true);
            }
            else
            {
                MenuRedPoint.SetActive(false);
            }    
        }

        /// <summary>
        /// Each check below returns after raising a trigger, so at most one dialog or transition is
        /// requested per frame, in priority order: restore, update banner, custom level, auto news,
        /// push prompt.
        /// </summary>
        public override void OnPreUpdate(float deltaTime)
        {
            base.OnPreUpdate(deltaTime);

            // While a restore-state dialog is already active, nothing else is checked, so no
            // dialog is stacked on top of it.
            Logic.SceneStateBehaviour activeStateBehaviour = Logic.Manager<Logic.SceneStateManager>.Instance.GetActiveStateBehaviour((int)ParameterUtil.DIALOG);
            if (activeStateBehaviour is Dialogs.RestoreStateDialogStateController)
            {
                return;
            }
            // A restore is offered only when the helper is ready and no other dialog is open; if
            // it returns no data, the checks continue.
            if (Manager<Main>.Instance.UserStateRestoreHelper.IsRestoreReady && !Utils.SceneStateUtils.IsAnyDialogOpen)
            {
                Dialogs.RestoreDialogStateData restoreDialogData = Manager<Main>.Instance.UserStateRestoreHelper.GetRestoreDialogStateData();
                if (restoreDialogData != null)
                {
                    Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.RESTORE, restoreDialogData);
                    return;
                }
            }

            // Checked on every pre-update; this return blocks the lower-priority checks for as
            // long as it stays true.
            if (CanOpenDialogManager.CanOpenUpdateBanner())
            {
                Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.HOME_PAGE, (int)ParameterUtil.OPEN_UPDATE);
                return;
            }
            

            // A fresh GameData is built from the custom level on each pass and sent with the
            // SCENE/GAME trigger.
            if (CustomLevel != null)
            {
                GameLogic.GameData gameData = new GameLogic.GameData(CustomLevel);
                Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.GAME, gameData);
                return;
            }
            // After auto news opens, NewsOpening stays true for the rest of this state, so the
            // push prompt below is skipped.
            if (Manager<Main>.Instance.AutoNewsManager.CanOpenAutoNews())
            {
                NewsPopUpData data = new NewsPopUpData(NewsPopUpMode.Auto, Promo.News.Manual.ManualNewsPlacementType.DEFAULT);
                Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.HOME_PAGE, (int)ParameterUtil.OPEN_NEWS, data);

                NewsOpening = true;
                return;
            }

            if (NewsOpening)
                return;

            // The push prompt is tried only when there is no level-complete info, or when that
            // info shows neither a level-up nor a world-up, for example after plain navigation to
            // the map.
            if (UiController.Data == null || UiController.Data.CompleteLevelInfo == null || (!UiController.Data.CompleteLevelInfo.LevelUp && !UiController.Data.CompleteLevelInfo.WorldUp))
            {
                Manager<Main>.Instance.PushManager.TryToOpenSubscribeToPushDialog();
            }
        }

        public override bool OnMessageEvent(Logic.MessageEvent msgEvent)
        {
            switch (msgEvent.EventId)
            {
                case (int)CsMessageEventId.LEVEL_TREE_ANGELA_BACKGROUND_CLICKED:
                    Manager<Tutorial.TutorialManager>.Instance.OnTutorialTrigger(Logic.TutorialSM.Enum.TutorialTriggerTypeEnum.OnAngelaBackgroundClicked);
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_SCROLL_VIEW_RIGHT_ARROW_BUTTON_CLICKED:
                    UiController.Next();
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_SCROLL_VIEW_LEFT_ARROW_BUTTON_CLICKED:
                    UiController.Previous();
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_COMPLETE_LEVEL_UP_FADE_OUT_COMPLETED:
                    // Reported as unhandled directly, without passing it to the base controller.
                    return false;
                case (int)CsMessageEventId.LEVEL_TREE_COMPLETE_LEVEL_UP_CLOSED:
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_LEVEL_BUTTON_CLICKED:
                {
                    // Without lives, the click falls back to the life-purchase dialog instead of
                    // starting the level.
                    if (Manager<Main>.Instance.MainGameLogic.HasLives)
                    {
                        GameLogic.LevelManager levelManager = Manager<Main>.Instance.LevelManager;
                        levelManager.SetDefaultTestVariant();
                        // The button's world, stage and level indices select the level data, its
                        // world background and the GameData sent with the SCENE/GAME trigger; the
                        // tutorial is triggered with the level data before the scene changes.
                        UI.LevelTree.LevelButtonData levelButtonData = (UI.LevelTree.LevelButtonData)msgEvent.ObjectData1;
                        GameLogic.CSLevelData levelData = levelManager.Level(levelButtonData.WorldIndex, levelButtonData.StageIndex, levelButtonData.LevelIndex);
                        Manager<Tutorial.TutorialManager>.Instance.OnTutorialTrigger(Logic.TutorialSM.Enum.TutorialTriggerTypeEnum.OnLevelClicked, levelData);
                        GameLogic.Board.BackgroundTextureType background = levelManager.GetLevelBackground(levelButtonData.WorldIndex);
                        GameLogic.GameData levelGameData = new GameLogic.GameData(levelData, levelButtonData.WorldIndex, levelButtonData.StageIndex, levelButtonData.LevelIndex, levelButtonData.DisplayLevel, background);
                        Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.GAME, levelGameData);
                    }
                    else
                    {
                        TryToShowLifePurchaseData();
                    }
                    return true;
                }
                case (int)CsMessageEventId.MAIN_TO_SCORE:
                    Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.UPDATE_ACHIEVEMENT_UI);
                    return true;
                case (int)CsMessageEventId.MAIN_TO_BACK:
                    Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.CLOSE_MAP);
                    return true;
                case (int)CsMessageEventId.MAIN_TO_PLAY:
                    // Returns early when offline; the no-connection dialog is raised by the check
                    // itself.
                    if (!OpenNoConnectionDialogIfNeeded())
                    {
                        return true;
                    }

                    // A finished roulette timer opens the roulette dialog on the home page;
                    // otherwise the roulette scene opens directly.
                    if (Manager<Main>.Instance.VideoRewardManager.IsRouletteTimerFinished)
                    {
                        // trigger scene change
                        Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.HOME_PAGE, (int)ParameterUtil.ROULETTE_DIALOG);
                    }
                    else
                    {
                        Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.ROULETTE);
                    }

                    // The button-click event is logged for either roulette path, but only after
                    // the network check passes.
                    Manager<Main>.Instance.VideoOffersBqEventHelper.CreateButtonClickEvent(WatchVideoSceneType.LevelTree);
                    return true;
                case (int)CsMessageEventId.MAIN_TO_GEMS:
                    TryToShowLifePurchaseData();
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_GOLD_BUTTON_CLICKED:
                    Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.IAP, (int)ParameterUtil.OPEN_IAP, new Dialogs.IapDialogStateController.IapDialogData(null, null));
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_NEWS_BUTTON_CLICKED:
                {
                    if (!OpenNoConnectionDialogIfNeeded())
                    {
                        return true;
                    }

                    NewsPopUpData newsData = new NewsPopUpData(NewsPopUpMode.Manual, Promo.News.Manual.ManualNewsPlacementType.DEFAULT);
                    Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.HOME_PAGE, (int)ParameterUtil.OPEN_NEWS, newsData);
                    return true;
                }
                case (int)CsMessageEventId.LEVEL_TREE_MESSAGE_OPENED_BY_BUTTON_CLICK:
                    UiController.WobbleMessageButton(false);
                    Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.MESSAGE_ON_CLICK);
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_MENU_BUTTON_CLICKED:
                    // Show Menu Dialog

                    Dialogs.MenuDialogStateData menuDialogData = new Dialogs.MenuDialogStateData(false, UiCamera.WorldToViewportPoint(MenuButton.transform.position));
                    // Opens the menu dialog at the menu button's position: WorldToViewportPoint
                    // gives coordinates in the 0 to 1 range of UiCamera's view.
                    Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.OPEN_MENU, menuDialogData);
                    return true;
                case (int)CsMessageEventId.LEVEL_TREE_SCROLL_MENU_ACHIEVEMENT_CLICK:
                    {
                        MideNoUIFW.UIManager.GetInstance().ShowUIForms("AchievementUI");

                        return true;
                    }
                case (int)CsMessageEventId.LEVEL_TREE_ANGELA_BUTTON_CLICKED:
                {
                    // Clicks are ignored while a vote animation plays. While voting, the click
                    // sets the vote from IntData0 and starts the animation; otherwise it turns
                    // voting on.
                    if (UiController.VotingAnimationPlaying)
                    {
                        return true;
                    }

                    if (UiController.IsVoting)
                    {
                        UiController.OnVoteChanged(msgEvent.IntData0);
                        UiController.VotingAnimationPlaying = true;
                        return true;
                    }

                    UiController.ToggleVoting(true);
                    return true;
                }

                // The same button cancels in two steps: during voting it resets to the default
                // vote, and only outside voting does it quit the app.
                case (int)CsMessageEventId.LEVEL_TREE_ANGELA_QUIT_GAME_BUTTON_CLICKED:
                {
                    if (UiController.VotingAnimationPlaying)
                    {
                        return true;
                    }

                    if (UiController.IsVoting)
                    {
                        UiController.SetDefaultVote();
                        UiController.VotingAnimationPlaying = true;
                        return true;
                    }

                    AppPlugin.QuitEx();
                    return true;
                }

                case (int)CsMessageEventId.LEVEL_TREE_RANKING_BUTTON_CLICKED:
                    {
                        Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.OPEN_RANKING);
                        return true;
                    }
                case (int)CsMessageEventId.START_EDITION:
                    {
                        Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.EDIT);
                        return true;
                    }
                case (int)CsMessageEventId.MOTION_STATE:
                    {
                        Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.MOTION);
                        return true;
                    }
                case (int)CsMessageEventId.TASK_STATE:
                    {
                        UnityEngine.MonoBehaviour.print("========Task========");
                        UiController.UpdateTips("任务功能尚未开放，敬请期待");
                        MideNoUIFW.UIManager.GetInstance().ShowUIForms("SignInUI");
                        return true;
                    }
                case (int)CsMessageEventId.STORE_STATE:
                    {
                        UnityEngine.MonoBehaviour.print("========Store========");
                        UiController.UpdateTips("商城功能尚未开放，敬请期待");
                        return true;
                    }


                default:
                    break;
            }
            return base.OnMessageEvent(msgEvent);
        }

        /// <summary>
        /// Builds the life-purchase dialog from the current lives and purchase options, with this
        /// type as origin; with unlimited lives active it does nothing, so the click has no effect.
        /// </summary>
        private void TryToShowLifePurchaseData()
        {
            if (!Manager<Main>.Instance.MainGameLogic.IsUnlimitedLivesActivated)
            {
                Dialogs.LifePurchaseDialogStateData lifePurchaseData =
                    new Dialogs.LifePurchaseDialogStateData(Manager<Main>.Instance.MainGameLogic.Lives,
                        true,
                        Manager<Main>.Instance.MainGameLogic.LifePurchaseOptions,
                        GetType());
                Manager<Logic.SceneStateManager>.Instance
                        .SetParameterIntTrigger((int)ParameterUtil.LEVEL_TREE, (int)ParameterUtil.LIFE_PURCHASE_NOTIFICATION, lifePurchaseData);
            }
        }

        /// <summary>
        /// Returns true when the network is up; otherwise queues a NoInternetConnection
        /// notification owned by this controller and returns false so the caller stops.
        /// </summary>
        private bool OpenNoConnectionDialogIfNeeded()
        {
            bool networkAvailable = AppPlugin.IsNetworkAvailable;
            if (!networkAvailable)
            {
                Dialogs.NotificationDialogStateData notificationDialogData = new Dialogs.NotificationDialogStateData(Dialogs.NotificationDialogStateData.NotificationDialogType.NoInternetConnection, this);
                Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.NOTIFICATION, (int)ParameterUtil.NOTIFICATION_DIALOG_TYPE, notificationDialogData);
            }
            return networkAvailable;
        }

        /// <summary>
        /// Runs from VideoRewardManager's completion callback while the scene is active: it logs
        /// completion and then opens the roulette scene.
        /// </summary>
        private void OnVideoWatched()
        {
            Manager<Main>.Instance.VideoOffersBqEventHelper.CreateCompleteEvent(WatchVideoSceneType.LevelTree);
            Manager<SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.ROULETTE);
        }

        private void OnSocialUsersReloaded(object data)
        {
            UiController.OnSocialUsersReload();
        }

        /// <summary>
        /// The event payload is cast to a message list; a null or non-list payload counts as zero
        /// messages.
        /// </summary>
        private void ReceivedMessages(object receivedMessages)
        {
            IList<Messaging.CsMessage> receivedMessageList = receivedMessages as IList<Messaging.CsMessage>;

            int count = receivedMessageList != null ? receivedMessageList.Count : 0;
            UiController.SetMessagesCount(count);
        }

        private void OnGridIapRefresh(object eventData)
        {
            RefreshMessagesUi();
        }

        /// <summary>
        /// Also runs on IAP balance refresh; the messages control is visible only while the social
        /// helper reports itself available.
        /// </summary>
        private void RefreshMessagesUi()
        {
            bool socialAvailable = Manager<Main>.Instance.SocialNetwork.SocialHelper.Available;

            UiController.SetMessagesVisibility(socialAvailable);
        }

        private void RefreshScrollViewUi()
        {
            UiController.RefreshScrollView();
        }

        private void CheckAndSetTestMode()
        {
           
        }
    }
}
