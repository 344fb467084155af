/*
 * Runs the level-tree screen, which has one scroll cell per world, a level-unlock and
 * world-complete animation chain, voting, and the roulette and game wall buttons. OnStateEnter
 * reads the current and previous level, rebuilds the cells and centers the view, and subscribes to
 * event-bus and scroll events that OnStateExit removes. When a cell spawns, its world area is
 * shown at once and the neighbours are preloaded hidden. Areas more than two worlds away go to a
 * cleanup list that OnPreUpdate advances, alongside active-area updates and roulette timer
 * refreshes. ReCentersPending gates ShowCell, so each caller must increment it before calling.
 */
using System;
using Renrebex.Audio;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.Models;
using Renrebex.ColorSwitch.Props.BoardProp;
using Renrebex.ColorSwitch.Rewards.Video;
using Renrebex.ColorSwitch.Social;
using Renrebex.ColorSwitch.UI.ChallengeButton;
using Renrebex.ColorSwitch.UI.Reward;
using Renrebex.Event;
using Renrebex.Logic;
using Renrebex.Promo.News;
using Renrebex.Promo.News.UI;
using Renrebex.Promo.UI;
using Renrebex.UI;
using Renrebex.UI.BubbleTip;
using Renrebex.Util;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using Renrebex.ColorSwitch.UI;
using Renrebex.App;
using Renrebex.ColorSwitch.UI.BottomPanel;
using Renrebex.ColorSwitch.UI.Menu;
using Renrebex.ColorSwitch.UI.Profile;
using Renrebex.ColorSwitch.UI.LevelTree;
using Renrebex.ColorSwitch.Utils;
using Starlite.Raven;
using System.Linq;
using RunnerRibSkins.Skins;


namespace Renrebex.ColorSwitch.States.Scene
{
    // Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
    using Text = UnityEngine.UI.Text;

    public class LevelTreeSceneStateUiController : StateControllerUiBehaviour
    {
        /// <summary>
        /// Compared with the current level's DisplayLevel using &gt;=. The news button is
        /// initialized only on state enter at level 4 or higher. The game wall threshold below is
        /// rechecked every frame.
        /// </summary>
        private const int ShowManualNewsAtLevel = 4;
        private const int ShowMessagesAtLevel = 4;
        private const int ShowGameWallAtLevel = 4;
        private const string WorldNameLocKeyPrefix = "worldname.";
        /// <summary>
        /// Vote cast by SetDefaultVote when the world in view has no stored rating yet.
        /// </summary>
        private const int DefaultEmojiIndex = 2;
        /// <summary>
        /// Parameter and value passed together to the scene state manager's int trigger to open the
        /// rate dialog from SeqTryToOpenSubscribeDialog.
        /// </summary>
        private const int DialogTriggerParameter = (int)ParameterUtil.DIALOG;
        private const int RateThisAppDialogTrigger = 14;
        
        
        // PUBLIC
        public Action ResetTransition = null;
        /// <summary>
        /// Awake subscribes the rating helper's SetRating. OnVoteChanged invokes it with the chosen
        /// emoji index and the world index in view.
        /// </summary>
        public Action<int, int> VoteChanged = null;

        /// <summary>
        /// Raised only after OnSocialUsersReload has rebuilt LevelFriends, so listeners read fresh
        /// data.
        /// </summary>
        public Action SocialUsersUpdated = null;
        
        //
        // INSPECTOR
        // 

        [Header("Scroll View")]
        [SerializeField]
        private ScrollViewController ScrollViewController;

        [Header("UI reference")]
        [SerializeField]
        private Camera MainUiCamera;
        
        [SerializeField] private GameObject BottomPanel;
        
        [SerializeField] private GameObject RouletteButton;
        [SerializeField] private GameObject RouletteCountdownLabel;
        [SerializeField] private GameObject RouletteShade;
        [SerializeField] private GameObject RouletteFlare;
        [SerializeField] private RavenSequence RouletteAnimSequence;
        [SerializeField] private Text RouletteCountdownText;

        [SerializeField] private VotingUiController VotingUiController;
        [SerializeField] private RavenSequence LevelUnlockSequence;
        
        /// <summary>
        /// Parent for world areas that are loaded but not shown, such as preloaded neighbours, and
        /// the load target passed to each new area.
        /// </summary>
        [SerializeField] private Transform WorldDumpster;

        [SerializeField] private ManualNewsButtonController NewsButton;
        [SerializeField] private GameObject MessagesButton;
        [SerializeField] private GameObject GamewallButton;
        
        [SerializeField] private Text MessagesCountText;
        [SerializeField] private GameObject MessagesCountBadge;
        [SerializeField] private RavenSequence MessageButtonWobble;
        [SerializeField] private GameObject TipsLayer;
        

        public AssetReference[] WorldPrefabReferences;

        [Header("Audio")]
        [SerializeField] private AudioEventObject PageSwipeAudioEvent;

        // UI CONTROLLERS
        
        public CharacterCameraController CharacterCameraController;
        public GameObject WorldCompleteEvent;
        public RavenSequence WorldCompleteSequence;
        /// <summary>
        /// Supplies CompleteLevelInfo (LevelUp and WorldUp), PreviousGameData and
        /// CurrentLevelPlayed, which decide the start world and which animations run.
        /// </summary>
        public LevelTreeSceneStateControllerData Data;
        
        /// <summary>
        /// Set by ToggleVoting, and cleared by OnVoteChanged once an emoji is picked.
        /// </summary>
        public bool IsVoting;
        public bool VotingAnimationPlaying;

        //
        // Private
        //
        private LevelButtonController _CurrentLevelButton = null;

        private LevelButtonController _PreviousLevelButton = null;


        /// <summary>
        /// Current level controller button
        /// </summary>
        public LevelButtonController CurrentLevelButton {
            get {
                return _CurrentLevelButton;
            }
            set {
                _CurrentLevelButton = value;
                // The field is stored even when the unlock sequence is missing. A null value
                // leaves the sequence bound to the last button assigned.
                if (value == null || LevelUnlockSequence == null) return;
                
                // This button becomes the unlock animation's target. Every member read below
                // (containers, label, wobble and player indicator) must be set on the button, or
                // the setter throws partway through binding.
                LevelUnlockSequence.SetObjectParameter("Target", value.transform);
                
                LevelUnlockSequence.SetActorParameter("CurrentBtnCurrent", value.ContainerCurrent);
                LevelUnlockSequence.SetActorParameter("CurrentBtnLocked", value.ContainerLocked);
                LevelUnlockSequence.SetActorParameter("CurrentBtnText", value.LabelText.gameObject);
                LevelUnlockSequence.SetActorParameter("CurrentWobbleSequence", value.WobbleSequence.gameObject);
                LevelUnlockSequence.SetFloatParameter("CurrentBtnCurveTime", value.Data.EmbeddedButtonPosition.Time);
                LevelUnlockSequence.SetActorParameter("CurrentBtnPlayerIndicatorSeq",
                    value.PlayerUiController.Sequence.gameObject);
            }
        }

        /// <summary>
        /// Previous level controller button
        /// </summary>
        public LevelButtonController PreviousLevelButton {
            get {
                return _PreviousLevelButton;
            }
            set {
                _PreviousLevelButton = value;
                if (value == null || LevelUnlockSequence == null) return;


                // The previous button is the animation's start point and pairs with Target from
                // CurrentLevelButton. PlayLevelUnlocked then adds the tangent between the two.
                LevelUnlockSequence.SetObjectParameter("Start", value.transform);

                LevelUnlockSequence.SetActorParameter("PreviousBtnCurrent", value.ContainerCurrent);
                LevelUnlockSequence.SetActorParameter("PreviousBtnUnlocked", value.ContainerUnlocked);
                LevelUnlockSequence.SetActorParameter("PreviousBtnText", value.LabelText.gameObject);
                LevelUnlockSequence.SetActorParameter("PreviousButtonSplash", value.DrawMarker.gameObject);
                LevelUnlockSequence.SetActorParameter("PreviousWobbleSequence", value.WobbleSequence.gameObject);
                LevelUnlockSequence.SetFloatParameter("PreviousBtnCurveTime", value.Data.EmbeddedButtonPosition.Time);
                LevelUnlockSequence.SetActorParameter("PreviousBtnPlayerIndicatorSeq",
                    value.PlayerUiController.Sequence.gameObject);
            }
        }

        public Action<Vector2> OnScroll;

        /// <summary>
        /// Dialog state seen on the last frame. OnPreUpdate compares it with the live state to
        /// catch the moment all dialogs close.
        /// </summary>
        bool IsAnyDialogActive = false;

        /// <summary>
        /// Count of ShowCell calls still allowed. ShowCell consumes one and does nothing at zero,
        /// so callers increment this first.
        /// </summary>
        int ReCentersPending = 0;
        
        /// <summary>
        /// World index to loaded area. Areas stay here while hidden and leave only when they fall
        /// outside the spawn window.
        /// </summary>
        private Dictionary<int, LevelAreaInstance> Areas = new Dictionary<int, LevelAreaInstance>();
        /// <summary>
        /// Areas that are updated each frame, shown or preloading.
        /// </summary>
        private List<LevelAreaInstance> ActiveAreas = new List<LevelAreaInstance>();
        /// <summary>
        /// Destroyed areas still finishing their cleanup. At most one is dropped per frame.
        /// </summary>
        private List<LevelAreaInstance> CleanupAreas = new List<LevelAreaInstance>();
        
        private int CurrentCenterIndex = -1;

        private LevelManager LevelManager;
        public GameData CurrentLevelGameData;
        public GameData PreviousLevelGameData;
        
        [HideInInspector]
        public int CurrentDisplayLevel;
        [HideInInspector]
        public int PreviousDisplayLevel;

        /// <summary>
        /// Starts false. The first OnPreUpdate only flips it, and nothing shown sets it back.
        /// </summary>
        bool ShouldUpdateUi = false;

        /// <summary>
        /// Passed to Load for areas created before the first posted spawn pass finishes. It becomes
        /// false after that pass.
        /// </summary>
        bool InitialAreasLoad = true;

        bool ShouldCheckVideoState = false;

        /// <summary>
        /// Remaining roulette seconds at the last refresh. It lets IncrementRouletteTimer skip
        /// frames with no visible change and detect the countdown reaching its end.
        /// </summary>
        double RouletteSecondsLeftPrevious = 0;

        [System.NonSerialized]
        public bool SetPreviousLevel = false;
        /// <summary>
        /// False means the stage unlock waits for the end of the level-unlock sequence, which calls
        /// UnlockCurrentStage and sets this back to true.
        /// </summary>
        [System.NonSerialized]
        public bool UnlockStage = true;
        private int ActiveLevelIndex;

        private VideoRewardManager VideoRewardManager;

        [System.NonSerialized]
        public bool AutoPlayAnimation = true;

        [System.NonSerialized]
        public bool ShowLevelStars = true;
        
        public bool DragToggleEnabled = true;
        public bool IsSocialEnabled = true;

        public bool IsLoadingAreas;

        private float _ActiveWorldCompletedCurveTime = 0;
        
        /// <summary>
        /// Uses the runtime type, so a subclass reports its own name.
        /// </summary>
        public string Tag {
            get {
                return GetType().Name;
            }
        }

        void Awake()
        {
            // Wired once per component lifetime. OnStateExit does not remove these, unlike the
            // event-bus handlers.
            VoteChanged += OutfitRatingHelper.SetRating;
            LevelUnlockSequence.e_OnEndDelegate += OnLevelUnlockSequenceEnd;
            // The lambda drops the sequence argument because OnWorldSequenceCompleted takes none.
            WorldCompleteSequence.e_OnEndDelegate += sequence => OnWorldSequenceCompleted();
        }

        /// <summary>
        /// The level-up's end: the won stage's piece, the push or rate prompt, then after a world's last
        /// level the world-complete sequence.
        /// </summary>
        private void OnLevelUnlockSequenceEnd(RavenSequence sequence)
        {
            // Runs the deferred stage unlock when UnlockStage was cleared before the animation.
            if (!UnlockStage)
            {
                UnlockCurrentStage();
            }
            // Clearing both flags makes IsLevelUpAnimated false. OnSocialUsersReload needs that
            // before it refreshes friends again.
            AnimatePreviousButton = AnimateCurrentButton = false;
            SetLeveledUpToFalse();
            SeqTryToOpenSubscribeDialog();
            // WorldUp stays true until the world-complete sequence ends and
            // OnWorldSequenceCompleted clears it, so this plays at most once per world-up.
            if (IsWorldUp)
            {
                WorldCompleteSequence.Play();
            }
        }

        public void UpdateTips(string msg = null)
        {
            // Each call instantiates a new tip under TipsLayer and destroys it 1.2 seconds later,
            // so rapid calls stack several tips.
            GameObject tips = GameObjectUtils.CreateFromResource("prefab/ui/dialogs/dialogtips/jk_dialogTips", "jk_dialogTips");
                
            tips.transform.SetParent(TipsLayer.transform, false);
            tips.SetActive(true);

            // A null message keeps the prefab's own text. Otherwise the first Text found under the
            // tip is overwritten.
            if (msg != null)
            {
                Text tipsLabel = tips.GetComponentInChildren<Text>();
                tipsLabel.text = msg;    
            }
                
            Destroy(tips, 1.2f);
        }

        public bool DragEnabled
        {
            get
            {
                // Assumes the scroll view's rect is a DraggableScrollRect. Next and Previous rely
                // on this getter to block paging.
                var scrollRect = (ScrollViewController.GetScrollRect() as DraggableScrollRect);
                return scrollRect.IsDragEnabled();
            }
            set
            {
                // With toggling disabled, writes are ignored and the getter keeps reporting the
                // rect's current state.
                if (!DragToggleEnabled)
                {
                    return;
                }
                var scrollRect = (ScrollViewController.GetScrollRect() as DraggableScrollRect);
                scrollRect.SetDragEnabled(value);
            }
        }

        public bool IsWorldUp
        {
            get { return Data.CompleteLevelInfo.WorldUp; }
        }

        public bool AnimatePreviousButton = false;
        public bool AnimateCurrentButton = false;

        public bool IsLevelUpAnimated
        {
            get { return AnimatePreviousButton || AnimateCurrentButton; }
        }

        /// <summary>
        /// True only for the last index. With 5 worlds, only index 4 returns true.
        /// </summary>
        public bool IsLastWorld(int worldIndex)
        {
            if (worldIndex != LevelManager.NrWorlds() - 1) return false;
            
            return true;
        }
        
        public float ActiveWorldCompletedCurveTime
        {
            get { return _ActiveWorldCompletedCurveTime; }
            // Both the previous and current level's worlds must be in Areas. Otherwise the lookup
            // throws.
            set
            {
                _ActiveWorldCompletedCurveTime = value;
                
                // The world left behind is always drawn fully complete. The current world gets the
                // new value unless it is the last world, which is forced to 1. Example: 0.4 with
                // worlds 2 and 3 of 6 gives 1 and 0.4. If the current world is 5 of 6, it gets 1.
                Areas[PreviousLevelGameData.WorldIndex].UpdateCompletedCurveTime(1f);
                bool isLastWorld = CurrentLevelGameData.WorldIndex == Main.Instance.LevelManager.NrWorlds() - 1;
                Areas[CurrentLevelGameData.WorldIndex].UpdateCompletedCurveTime(isLastWorld ? 1f : _ActiveWorldCompletedCurveTime);
            }
        }

        public bool CanShowGamewallButton = false;
        public Dictionary<int, List<CsSocialUser>> LevelFriends = null;
        
        public override void OnStateEnter(Type previousStateType, object userData)
        {
            base.OnStateEnter(previousStateType, userData);
            // Single touch only while this screen is active.
            Input.multiTouchEnabled = false;

            LevelManager = Main.Instance.LevelManager;
            VideoRewardManager = Main.Instance.VideoRewardManager;

            // Must run before InitScrollView, which reads CurrentLevelGameData to build the cells
            // and pick the start world.
            UpdateLevelData();
            
            InitScrollView();

            Main.Instance.EventBus.AddListener(EventId.OFFERWALL_CLOSED, CheckVideoState);
            
            Main.Instance.EventBus.AddListener(EventId.MENU_DIALOG_OPEN, OnMenuDialogOpen);
            Main.Instance.EventBus.AddListener(EventId.MENU_DIALOG_CLOSE, OnMenuDialogClose);
            
            Main.Instance.EventBus.AddListener(EventId.DISABLE_CAMERA_RENDERING, OnDisableCamera);
            Main.Instance.EventBus.AddListener(EventId.ENABLE_CAMERA_RENDERING, OnEnableCamera);

            // The button stays hidden until the flag set below makes OnPreUpdate decide its real
            // visibility. The first OnPreUpdate returns early, so that happens from the second
            // frame.
            RouletteButton.SetActive(false);

            ShouldCheckVideoState = true;
            
            ScrollViewController.GetScrollRect().onValueChanged.AddListener(OnScrollValueChanged);
            ScrollViewController.OnSnappingEnded += OnSnappingEnded;
            VotingUiController.OnShowNextWorld += OnVoteCompleteAndShowNextWorld;

            // The news button is optional and only initialized once the player reaches display
            // level 4.
            if (NewsButton != null && CurrentLevelGameData.DisplayLevel >= ShowManualNewsAtLevel)
            {
                NewsButton.Initialize(Main.Instance.ManualNewsInteraction, Main.Instance.AppSession);
            }
            
            CheckAndShowGamewallButton();

            Main.Instance.InterstitialAdManager.TryOpenInterstitialAd();
        }

        /// <summary>
        /// Opening a menu dialog hides the bottom panel and the roulette button. Closing it only
        /// requests a recheck, because the roulette timer may have finished meanwhile.
        /// </summary>
        private void OnMenuDialogOpen(System.Object data)
        {
            BottomPanel.SetActive(false);
            HideRouletteButton();
        }
        
        private void OnMenuDialogClose(System.Object data)
        {
            BottomPanel.SetActive(true);
            ShouldCheckVideoState = true;
        }

        private void OnDisableCamera(System.Object obj)
        {
            MainUiCamera.enabled = false;
        }
        private void OnEnableCamera(System.Object obj)
        {
            MainUiCamera.enabled = true;
        }

        public override void OnStateExit(Type nextStateType)
        {
            base.OnStateExit(nextStateType);
            // The scroll position is saved for every next state except the restore proxy state.
            if (nextStateType != typeof(RestoreProxySceneStateController)) { 
                LevelManager.CurrentScrollWorldIndex = ScrollViewController.TargetIndex;
            }

            JKSDK.Instance.closeAd("banner");
            Main.Instance.EventBus.RemoveListener(EventId.OFFERWALL_CLOSED, CheckVideoState);
            Main.Instance.EventBus.RemoveListener(EventId.MENU_DIALOG_OPEN, OnMenuDialogOpen);
            Main.Instance.EventBus.RemoveListener(EventId.MENU_DIALOG_CLOSE, OnMenuDialogClose);
            Main.Instance.EventBus.RemoveListener(EventId.DISABLE_CAMERA_RENDERING, OnDisableCamera);
            Main.Instance.EventBus.RemoveListener(EventId.ENABLE_CAMERA_RENDERING, OnEnableCamera);

            ScrollViewController.GetScrollRect().onValueChanged.RemoveListener(OnScrollValueChanged);
            ScrollViewController.OnSnappingEnded -= OnSnappingEnded;
            VotingUiController.OnShowNextWorld -= OnVoteCompleteAndShowNextWorld;

            // Areas are destroyed here but not removed from the dictionary.
            foreach (KeyValuePair<int, LevelAreaInstance> a in Areas)
            {
                a.Value.DestroyInstance(true);
            }
        }
        
        public void UpdateLevelData()
        {
            CurrentLevelGameData = LevelManager.CurrentLevel;
            
            // The out value is not needed; only the returned level data is used.
            PreviousLevelGameData = LevelManager.GetPreviousLevel(out _);

            CurrentDisplayLevel = CurrentLevelGameData.DisplayLevel;

            PreviousDisplayLevel = PreviousLevelGameData.DisplayLevel;
        }

        private void OnScrollValueChanged(Vector2 val)
        {
            if (OnScroll != null)
                OnScroll(val);
        }
        
        public void CenterOnLevel(Transform transform)
        {
            // Expects a RectTransform inside the scroll content. A plain Transform becomes null
            // after the cast.
            ScrollViewController.CenterOnNonCellRectTransform(transform as RectTransform);
        }

        void OnSnappingEnded()
        {
            PageSwipeAudioEvent.Play();
        }

        // for getting socialUser update in character piece dialog
        public void RefreshScrollView()
        {
            InitScrollView();
        }

        // socialUsers updated
        public void OnSocialUsersReload()
        {
            // Ignored while social features are off or a world-up or level-up animation is
            // running. LevelFriends keeps its old value until a later call.
            if(!IsSocialEnabled)
            {
                return;
            }
            if(IsWorldUp || IsLevelUpAnimated)
            {
                return;
            }
            LevelFriends = Main.Instance.SocialUserManager.PrepareLevelFriends();
            SocialUsersUpdated?.Invoke();
        }

        /// <summary>
        /// Example: 150 shows "99+", 5 shows "5". Zero or a negative count hides the badge and
        /// leaves the text unchanged.
        /// </summary>
        public void SetMessagesCount(int count)
        {
            if(count > 0)
            {
                if(count > 99)
                {
                    MessagesCountText.text = "99+";
                } else
                {
                    MessagesCountText.text = count.ToString();
                }
            }
            MessagesCountBadge.SetActive(count > 0);
        }

        protected void InitScrollView()
        {
            LevelFriends = Main.Instance.SocialUserManager.PrepareLevelFriends();

            // Both buttons animate only after a level-up. OnLevelUnlockSequenceEnd clears the
            // flags.
            AnimatePreviousButton = Data.CompleteLevelInfo.LevelUp;
            AnimateCurrentButton = Data.CompleteLevelInfo.LevelUp;
            
            SetScrollData();

            // Grants the one recenter that ShowCell below consumes.
            ReCentersPending++;

            int targetWorld = CurrentLevelGameData.WorldIndex;
            // When the current level has not been played yet, the view starts on the world of the
            // level just finished.
            if (Data.PreviousGameData != null && !Data.CurrentLevelPlayed) targetWorld = Data.PreviousGameData.WorldIndex;
            
            int centerIndex = targetWorld;
            // fade out, but stay in the world you're coming from, like the scrolling ended 1px earlier...
            if (Data.CompleteLevelInfo.WorldUp)
            {
                GameData prevLevel = LevelManager.GetPreviousLevel(out _);
                centerIndex = prevLevel.WorldIndex;
            }
            ShowCell(centerIndex, false);

            // Has no effect when DragToggleEnabled is false.
            DragEnabled = true;
        }
        
        public void ShowCell(int idx, bool animated = false)
        {
            // Consumes one pending recenter. Without one, the call is ignored.
            if (ReCentersPending == 0) return;

            ReCentersPending--;

            // Only the lower bound is clamped. Previous on world 0 asks for -1 and stays on 0.
            int idxSanitized = Mathf.Max(0, idx);
            
            if (animated == true) ScrollViewController.CenterOnCellAnimated(idxSanitized, true);
            else ScrollViewController.CenterOnCell(idxSanitized);
            
            PageSwipeAudioEvent.Play();
            
            // Records the requested index at once. OnPreUpdate later syncs it from the scroll
            // view's target cell.
            CurrentCenterIndex = idxSanitized;
        }

        public void Next()
        {
            // Paging is blocked whenever dragging is disabled, such as during animations.
            if(!DragEnabled)
                return;

            ResetTransition?.Invoke();

            // Grants the recenter that the ShowCell call below consumes.
            ReCentersPending++;
            
            ShowCell(ScrollViewController.TargetIndex + 1, true);
        }

        public void Previous()
        {
            if(!DragEnabled)
                return;

            ResetTransition?.Invoke();

            ReCentersPending++;
            
            ShowCell(ScrollViewController.TargetIndex - 1, true);
        }
        

        /// <summary>
        /// Clears first, so repeated InitScrollView calls do not duplicate cells. Cells are indexed
        /// by world, which OnScrollViewSpawn relies on. Areas are created only when a cell spawns.
        /// </summary>
        private void SetScrollData()
        {
            ScrollViewController.Clear();
            
            List<CSWorldData> worldsData = LevelManager.Worlds;
            
            // init all cells, but they are appended as needed
            for (int idx = 0; idx < worldsData.Count; idx++)
            {
                LevelTreeCellData cd = new LevelTreeCellData(this, idx, CurrentLevelGameData);
                cd.OnSpawn += OnScrollViewSpawn;
                cd.OnDespawn += OnScrollViewDespawn;
                
                ScrollViewController.Add(cd);
            }
        }

        public override void OnPreUpdate(float deltaTime)
        {
            base.OnPreUpdate(deltaTime);
            
            // prevent calling OnPreUpdate on same frame as 
            // scrollView.CenterOnCell()
            if (ShouldUpdateUi == false)
            {
                ShouldUpdateUi = true;
                return;
            }

            // Guards the cell lookup against an empty view or a target index outside 0..Count-1.
            if (ScrollViewController.Count > 0 && ShouldUpdateUi == true && ScrollViewController.TargetIndex < ScrollViewController.Count && ScrollViewController.TargetIndex > -1)
            {
                LevelTreeCellData cellData = (LevelTreeCellData)ScrollViewController[ScrollViewController.TargetIndex];

                // area at center changed
                if (CurrentCenterIndex != cellData.WorldIndex)
                {
                    CurrentCenterIndex = cellData.WorldIndex;
                }
            }

            if (ShouldCheckVideoState)
            {
                CheckAndShowRouletteButton();
            }
            
            CheckAndShowGamewallButton();
            
            // Timer stuff
            IncrementRouletteTimer();

            // Acts only on a change. When the last dialog closes, one recenter is allowed and the
            // view is refreshed.
            if (IsAnyDialogActive != SceneStateUtils.IsAnyDialogOpen)
            {
                IsAnyDialogActive = SceneStateUtils.IsAnyDialogOpen;

                if (!IsAnyDialogActive)
                {
                    ReCentersPending++;
                    ScrollViewController.RefreshView();
                }

            }

            // Recomputed each frame. The loop stops at the first area still loading, so with areas
            // [A, B, C] and B loading, C is not updated this frame.
            IsLoadingAreas = false;
            // update areas chars
            for (int i = 0; i < ActiveAreas.Count; i++)
            {
                LevelAreaInstance area = ActiveAreas[i];
                
                area.Update();

                if (area.IsLoading)
                {
                    IsLoadingAreas = true;
                    break;
                }
            }
            
            // cleanup old areas
            int cleanIndex = -1;
            for (int i = 0; i < CleanupAreas.Count; i++)
            {
                var area = CleanupAreas[i];
                
                area.CleanupUpdate();

                if (area.IsClean)
                {
                    cleanIndex = i;
                    break;
                }
            }
            
            if (cleanIndex != -1)
            {
                CleanupAreas.RemoveAt(cleanIndex);
            }
        }

        private void CheckAndShowGamewallButton()
        {
            // Requires the publisher's conditions, loaded level data and display level 4 or
            // higher. SetActive is called only when the state changes.
            var isEnabled = Main.Instance.PublisherHelper.CheckGameWallConditions() && CurrentLevelGameData != null 
                            && CurrentLevelGameData.DisplayLevel >= ShowGameWallAtLevel;
            if (GamewallButton.activeSelf != isEnabled)
            {
                GamewallButton.SetActive(isEnabled);
            }
        }

        private void CheckVideoState(System.Object eventData)
        {
            // Event data asks for a full recheck on the next frame. With no data, the button is
            // only hidden once the timer has finished.
            if (eventData != null)
            {
                ShouldCheckVideoState = true;
            }
            else if (VideoRewardManager.IsRouletteTimerFinished)
            {
                HideRouletteButton();
            }
        }

        private void CheckAndShowRouletteButton()
        {
            ShouldCheckVideoState = false;

            bool wasShown = RouletteButton.activeSelf;
            
            // While the timer runs, the button always shows with its countdown. After it ends, the
            // button shows only if the video manager allows it.
            if (VideoRewardManager.IsRouletteTimerFinished) RouletteButton.SetActive(VideoRewardManager.CanShowRouletteButton);
            else RouletteButton.SetActive(true);
            
            // The show event is logged only on a hidden-to-visible change, not on every recheck.
            if (!wasShown && RouletteButton.activeSelf) Main.Instance.VideoOffersBqEventHelper.CreateButtonShowEvent(WatchVideoSceneType.LevelTree);
        }

        private void HideRouletteButton()
        {
            ShouldCheckVideoState = false;
            RouletteButton.SetActive(false);
        }

        private void IncrementRouletteTimer()
        {
            if (VideoRewardManager == null)
            {
                return;
            }

            var utcSecondsLeft = VideoRewardManager.GetRouletteVideoTimeLeft;
            // Skips frames where the remaining time moved by 0.1 seconds or less. Skipped frames
            // leave the stored value untouched.
            if (FloatingPointUtils.AreAlmostEqual(utcSecondsLeft.TotalSeconds, RouletteSecondsLeftPrevious, 0.1))
            {
                return;
            }
            
            // The stored seconds are not updated while the button is hidden, so the next visible
            // frame compares against the older value.
            if (!RouletteButton.activeInHierarchy)
            {
                return;
            }
            
            var isWaiting = (!VideoRewardManager.IsRouletteTimerFinished);
            
            if (isWaiting)
            {
                RouletteCountdownText.text = TimerTextHelper.GetTimeText(VideoRewardManager.GetRouletteVideoTimeLeft);
            }
            
            RouletteCountdownLabel.SetActive(isWaiting);
            if (isWaiting)
            {
                RouletteShade.SetActive(false);
                RouletteFlare.SetActive(false);
                    
                RouletteAnimSequence.Stop();
            }
            else
            {
                RouletteFlare.SetActive(true);
                RouletteShade.SetActive(true);
                
                if (!RouletteAnimSequence.Playing)
                {
                    RouletteAnimSequence.Play(true);
                }
            }

            // Catches the countdown reaching its end. Example: 0.3 s last time and finished now
            // triggers a recheck, which may hide the button.
            if (!isWaiting && RouletteSecondsLeftPrevious > 0)
            {
                CheckAndShowRouletteButton();
            }

            RouletteSecondsLeftPrevious = VideoRewardManager.GetRouletteVideoTimeLeft.TotalSeconds;
        }

        // called from code
        public void UnlockCurrentStage()
        {
            UnlockStage = true;
            
            // Uses the world in view as the area key, so that area must be loaded.
            Areas[ScrollViewController.TargetIndex].UnlockStage();
        }

        public void SetDefaultVote()
        {
            int currentVoteWorld = ScrollViewController.TargetIndex;
            // Ratings are stored 1-based, with 0 meaning none. No rating gives -1, which casts the
            // default vote. Any existing rating just hides the voting UI.
            int worldRating = OutfitRatingHelper.GetRating(currentVoteWorld) - 1; // 0-based

            if (worldRating < 0)
            {
                OnVoteChanged(DefaultEmojiIndex);
            }
            else
            {
                ToggleVoting(false);
            }
        }

        public void OnVoteChanged(int emojiIndex)
        {
            int currentVoteWorld = ScrollViewController.TargetIndex;
            // Listeners, including the rating helper, get the emoji and the world in view before
            // the voting UI reacts.
            VoteChanged?.Invoke(emojiIndex, currentVoteWorld);
            IsVoting = false;
            VotingUiController.OnEmojiSelected(emojiIndex);
        }

        public void ToggleVoting(bool enable)
        {
            IsVoting = enable;
            if (enable)
            {
                VotingUiController.Show(Data.CompleteLevelInfo.WorldUp);
                // Points the emoji at the area of the world in view, which must be in Areas.
                VotingUiController.UpdateEmojiTarget(Areas[ScrollViewController.TargetIndex].GetEmojiPosition());
            }
            else
            {
                VotingUiController.Hide();
            }
        }

        public void OnWorldSequenceCompleted()
        {
            ToggleVoting(true);
            // Clearing WorldUp makes IsWorldUp false, which lets OnSocialUsersReload run again.
            Data.CompleteLevelInfo.WorldUp = false;
        }

        public void OnVoteCompleteAndShowNextWorld(bool worldComplete)
        {
            // After a completed world, its character pieces are reset and the view pages to the
            // next world. Next does nothing while dragging is disabled.
            if (worldComplete)
            {
                Areas[ScrollViewController.TargetIndex].ResetCharacterPieces();
                Next();
            }
        }

        public CharacterUiController GetModelImageAtIndex(int index)
        {
            return Areas[index].GetCharacterUiController();
        }

        // called from code
        public void ShowPlayerOnCurrentLevel() {
            // Requires PreviousLevelButton to be set.
            PreviousLevelButton.PlayerUiController.Sequence.Play("Show");
        }

        // called from code
        public void PlayLevelUnlocked(bool pieceUnlocked)
        {
            // Set before the null checks, so the flag changes even when the sequence does not
            // play.
            LevelUnlockSequence.SetBoolParameter("NoUnlock", !pieceUnlocked);
            
            if (CurrentLevelButton == null) return;
            if (PreviousLevelButton == null) return;
            
            Vector3 vectorBetweenBtns = CurrentLevelButton.ContainerCurrent.transform.position - PreviousLevelButton.ContainerCurrent.transform.position;
            // Rotates the button-to-button vector 90 degrees about z and scales it to 0.1.
            // Example: previous at (0,0,0) and current at (1,0,0) gives a tangent of (0,0.1,0).
            Vector3 tangent = (Quaternion.Euler(0, 0, 90) * vectorBetweenBtns).normalized * 0.1f;
            
            LevelUnlockSequence.SetVectorParameter("Tangent", new Vector4(tangent.x, tangent.y, tangent.z, 0));
            
            LevelUnlockSequence.Play(true, false);
        }

        // called from code
        public void SeqTryToOpenSubscribeDialog()
        {
            bool dialogOpened = Main.Instance.PushManager.TryToOpenSubscribeToPushDialog();
            if(!dialogOpened)
            {
                // The rate prompt is considered only when no push prompt opened, and only at world
                // 2 or later, stage 0, level 1. World 3 stage 0 level 1 qualifies; world 1 never
                // does.
                if(CurrentLevelGameData.WorldIndex >= 2 && CurrentLevelGameData.StageIndex == 0 && CurrentLevelGameData.LevelIndex == 1) {
                    if (CanOpenDialogManager.CanOpenRateThisAppDialog())
                    {
                        Manager<SceneStateManager>.Instance.SetParameterIntTrigger(DialogTriggerParameter, RateThisAppDialogTrigger, null);
                    }
                }
            }
        }

        private void SpawnArea(LevelTreeCellData cellData, Transform parent, bool show)
        {
            LevelAreaInstance area = null;

            // An existing area is only re-shown, when requested and not already visible. A new
            // area is loaded under the holding transform and shown if requested.
            if (Areas.ContainsKey(cellData.WorldIndex))
            {
                area = Areas[cellData.WorldIndex];

                if (area.IsShown || !show) return;
               
                area.Show(parent);
            }
            else
            {
                area = new LevelAreaInstance();
                Areas[cellData.WorldIndex] = area;
                
                area.SetData(cellData);
                
                area.Load(cellData, WorldDumpster, InitialAreasLoad);

                if (show == true)
                {
                    area.Show(parent);
                }
            }
            
            // An area preloaded hidden is already in ActiveAreas while it loads, so it is appended
            // only once, and DespawnArea's single removal on hide takes it out.
            if (!ActiveAreas.Contains(area)) ActiveAreas.Add(area);
        }

        private void DespawnArea(int areaIndex)
        {
            LevelAreaInstance area = null;
            
            // Hidden areas stay in Areas, so a later spawn reuses them through Show instead of
            // loading again.
            if (Areas.ContainsKey(areaIndex) == false) return;
            
            area = Areas[areaIndex];
            
            area.Hide();
            
            ActiveAreas.Remove(area);
        }

        private void OnScrollViewSpawn(AbstractCellData cellData)
        {
            LevelTreeCellData d = cellData as LevelTreeCellData;
            
            // The spawned world is shown at once. Neighbour preloading and far-area removal are
            // posted to run later on the main executor.
            SpawnArea(d, (cellData.CellControllerRef as LevelTreeCellController).WorldContainer, true);
            
            Main.Instance.MainExecutor.Post(() =>
            {
                // Preloads the worlds on each side hidden, within 0..NrWorlds()-1. Cell i is world
                // i because SetScrollData adds one cell per world in order.
                for (int i = d.WorldIndex - 1; i <= d.WorldIndex + 1; i++)
                {
                    if (i >= 0 && i <= Main.Instance.LevelManager.NrWorlds() - 1)
                    {
                        SpawnArea((ScrollViewController[i] as LevelTreeCellData), WorldDumpster, false);
                    }
                }
                
                // despawn far away areas
                List<int> removedWorldIndices = new List<int>();
                foreach (KeyValuePair<int, LevelAreaInstance> a in Areas)
                {
                    // Keeps a window of two worlds each side. Spawning world 5 destroys areas 0-2
                    // and 8 onward and keeps 3 through 7.
                    if (a.Key < (d.WorldIndex - 2) || a.Key > (d.WorldIndex + 2)) 
                    {
                        ActiveAreas.Remove(a.Value);
                        CleanupAreas.Add(a.Value);
                        
                        a.Value.DestroyInstance(false);
                        removedWorldIndices.Add(a.Key);
                    }
                }
                
                // Keys are removed after the loop because a Dictionary cannot change while it is
                // being enumerated.
                for (int i = 0; i < removedWorldIndices.Count; i++)
                {
                    Areas.Remove(removedWorldIndices[i]);
                }
                
                if (InitialAreasLoad) InitialAreasLoad = false;
            });
        }

        private void OnScrollViewDespawn(AbstractCellData cellData)
        {
            LevelTreeCellData levelTreeCellData = cellData as LevelTreeCellData;
            
            DespawnArea(levelTreeCellData.WorldIndex);
        }
        
        private void OnFirstScrollViewSpawn(AbstractCellData cellData)
        {
            LevelTreeCellData d = cellData as LevelTreeCellData;
            // Only acts if the world's area is already loaded. It unsubscribes itself, so it runs
            // once per cell.
            if (Areas.ContainsKey(d.WorldIndex) == false) return;
            
            LevelAreaInstance area = Areas[d.WorldIndex];

            CenterOnLevel(area.GetLevelTransform(ActiveLevelIndex));

            // unsubscribe
            cellData.OnSpawn -= OnFirstScrollViewSpawn;
        }

        public Transform GetLevelTransform(int displayLevel)
        {
            // Returns the first active area that knows the level, or null when no active area has
            // it.
            for (int i = 0; i < ActiveAreas.Count; i++)
            {
                Transform lvTransform = ActiveAreas[i].GetLevelTransform(displayLevel);

                if (lvTransform != null) return lvTransform;
            }

            return null;
        }

        public void SetMessagesVisibility(bool visible) {
            MessagesButton.SetActive(false);
        }

        // called from code
        public void SetLeveledUpToFalse() {
            // Ends the level-up state, which also turns off both button animation flags on the
            // next InitScrollView.
            Data.CompleteLevelInfo.LevelUp = false;
        }

        // called from code
        public void WobbleMessageButton(bool wobble) {
            if(wobble) {
                MessageButtonWobble.Play(true);
            }
            else {
                MessageButtonWobble.Stop();
            }
        }
        // called by raven
        public void SetVotingAnimation(bool enable)
        {
            // Records whether the voting animation is currently playing.
            VotingAnimationPlaying = enable;
        }
    }
}
