/*
 * Drives the scene UI shown before a level starts and after it is won or lost. Entering the state
 * clears all three modes, and Refresh must then store the GameDialogSceneStateData before any
 * setup, goal, star, booster or score method runs, since each of them reads it. One of the
 * pre-game, lost or won setups then toggles its panels and picks a content offset, and
 * ApplyContentOffset moves the content by that offset plus the Facebook panel offset. Showing or
 * hiding content can be deferred through OnPreUpdate, and its callback runs once in
 * OnExitTransitionEnd.
 */
using System;
using System.Collections.Generic;
using MideNoUIFW;
using Renrebex.Audio;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.States.Dialogs;
using Renrebex.ColorSwitch.UI;
using Renrebex.ColorSwitch.UI.Controller.Boosters;
using Renrebex.ColorSwitch.UI.Controller.Stars;
using Renrebex.ColorSwitch.Ui.Cell;
using Renrebex.ColorSwitch.Utils;
using Renrebex.ColorSwitch.Tutorial;
using Renrebex.ColorSwitch.Gameplay.Audio;
using Renrebex.Logic;
using Renrebex.UI;
using Starlite.Raven;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.ColorSwitch.States.Scene {
	// Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
	using Text = UnityEngine.UI.Text;

	public class PrePostSceneStateUiController : StateSequencerUiBehaviour {
		/// <summary>
		/// Leaderboard rows kept by SetLeaderboardFriends before only the user's own row is still
		/// added.
		/// </summary>
		public const int MaxShownFriends = 10;
		[Header("Common elements")]
		[SerializeField] private AtlasImage GoalOneCompletedImage;
		[SerializeField] private AtlasImage GoalTwoCompletedImage;
		[SerializeField] private Localizer LevelText;
		[SerializeField] private GameObject GoalsPanel;
		[SerializeField] private CanvasGroup TopGoalsPanel;
		[SerializeField] private GameObject CloseButton;
		[SerializeField] private GameObject ContentGameObject;
		[SerializeField] private GameObject BackgroundGameObject;
		[SerializeField] private Image BackgroundImage;
		[SerializeField] private ContentSizeFitter BottomPanelContentFitter;
		[SerializeField] private RectTransform ContentTransform;
		[SerializeField] private GoalUiController Goal1UiController;
		[SerializeField] private GoalUiController Goal2UiController;
		[SerializeField] private RectTransform RandButton;
		[SerializeField] private RectTransform Xian1;
		[SerializeField] private RectTransform Xian2;
		/// <summary>
		/// Data from the latest Refresh call; the setup and goal methods dereference it, so it must
		/// be set first.
		/// </summary>
		private GameDialogSceneStateData UiData;

		[Header("Pre-game")]
		[SerializeField] private PreGameBoosterController[] Boosters = new PreGameBoosterController[3];

		[Header("Game lost")]
		[SerializeField] private GameObject ReplayButton;
		[SerializeField] private GameObject GameLostPanel;
		[SerializeField] private RavenSequence GameLostSequence;

		[SerializeField] private GameObject BoosterPanel;
		[SerializeField] private GameObject PlayButton;
		[SerializeField] private StarsElementController StarsElementController;

		[SerializeField] private LayoutElement Goal1LayoutElement;
		[SerializeField] private LayoutElement Goal2LayoutElement;

		[SerializeField] private LayoutElement Goal1AnimatedLayoutElement;
		[SerializeField] private LayoutElement Goal2AnimatedLayoutElement;

		[SerializeField] private LayoutElement GoalsPanelLayoutElement;
		[SerializeField] private LayoutElement AnimatedGoalsPanelLayoutElement;
		[SerializeField] private VerticalLayoutGroup AnimatedGoalsPanelLayoutGroup;
		[SerializeField] private Localizer GoalsTextOnPreGame;
		[SerializeField] private Localizer GoalsTextOnAnimation;

		[Header("Game won")]
		[SerializeField] private GameObject GameWonStarsElementController;
		[SerializeField] private Localizer ScoreLabel;
		[SerializeField] private GameObject ScorePanel;//得分
		[SerializeField] private GameObject RandPanel;//排名
		[SerializeField] private Text RandText;//排名
		[SerializeField] private GameObject ContinueButton;
		[SerializeField] private AtlasImage[] GameWonStars;
		[SerializeField] private GameObject[] StarsWonStars;
		[SerializeField] private GameObject AngelaWinPose;
		[SerializeField] private GameObject Flares;

		[Header("Sequences")]
		[SerializeField] private RavenSequence NormalEntrySequence;
		[SerializeField] private RavenSequence PregameEntrySequence;
		[SerializeField] private RavenSequence WinEntrySequence;
		[SerializeField] private RavenSequence BoosterToPregameEntrySequence;
		[SerializeField] private RavenSequence SmallBoosterPurchaseSequence;
		[SerializeField] private RavenSequence MediumBoosterPurchaseSequence;

		[Header("Sfx")]
		[SerializeField] private AudioEventObject StartGameAudioEvent;
		[SerializeField] private AudioEventObject Star1GameAudioEvent;
		[SerializeField] private AudioEventObject Star2GameAudioEvent;
		[SerializeField] private AudioEventObject Star3GameAudioEvent;

		[Header("Animation Goals Elements")]
		[SerializeField] private GoalUiController Goal1AnimationUiController;
		[SerializeField] private GoalUiController Goal2AnimationUiController;
		[SerializeField] private GameObject GoalsAnimationDuplicate;

		float FacebookPanelOffset;	// Amount with which the content is moving down or up, for Facebook panel visibility purposes
		float ContentOffset; // Content Offset for games
		float PendingFacebookPanelOffset; // Content offset for facebook panel ( Connect and Leaderboards)

		/// <summary>
		/// Callback for a deferred visibility change; OnExitTransitionEnd calls it once and then
		/// clears it.
		/// </summary>
		Action ExitTransitionDone;
		/// <summary>
		/// Set by the won setup so that leaving for the level tree still plays a transition.
		/// </summary>
		bool ForceExitTransition;
		int m_Score;
		/// <summary>
		/// These three hold a deferred visibility request that OnPreUpdate applies a few frames
		/// after it is made.
		/// </summary>
		bool ShouldChangeContentOnNextFrame;
		int FramesSinceContentVisibilityToggle;
		bool ChangedContentVisibilityValue;
		/// <summary>
		/// True while the content is hidden for a booster purchase, so the background stays active
		/// when the exit transition ends.
		/// </summary>
		public bool TransitioningToBoosterPurchase { get; private set; }

		[Header("Facebook")]
		[SerializeField] private GameObject FacebookPanel;
		[SerializeField] private GameObject PnlFbConnect;
		[SerializeField] private GameObject PnlFbFriends;
		[SerializeField] private ScrollViewController LeaderboardScrollView;
		[SerializeField] private Transform InviteFriendsPanel;
		[SerializeField] private GameObject LoadingSpinner;

		[SerializeField] private Localizer GetGoldLabel;
		[SerializeField] private GameObject GetGoldLabelParent;
		[NonSerialized]
		public Action<int> OnAddCurrencyEventHandler;

		/// <summary>
		/// Setting this stores the score and rewrites both the score label and the rank text.
		/// </summary>
		public int SetScoreText {
			get {
				return m_Score;
			}

			set {
				m_Score = value;
				SetScoreLabelText (m_Score);
			}
		}

		/// <summary>
		/// True while either booster purchase sequence is playing.
		/// </summary>
		public bool IsBoosterPurchaseSequencePlaying {
			get {
				return SmallBoosterPurchaseSequence.Playing || MediumBoosterPurchaseSequence.Playing;
			}
		}

		public bool IsContentVisible {
			get {
				return ContentGameObject.activeInHierarchy;
			}
		}

		public override void OnStateEnter (Type previousStateType, object userData)
		{
			// All three modes are cleared before the base enter, so no panel left over from the
			// previous visit shows through.
			gameObject.SetActive (true);
			DoPreGameCleanup ();
			DoGameWonCleanup ();
			DoGameLostCleanup ();

			if (previousStateType == typeof (ResolvingSceneStateController)) {
				GameUiController.Instance.TopPanelController.HideAngela ();
			}

			base.OnStateEnter (previousStateType, userData);
			// userData must be a GameData; the save calls below dereference it without a check.
			GameData gameData = userData as GameData;
			// The played level and its three-star score are saved here because GetUserRank reads
			// them back when the score label is set.
			MidenoSaveData.SaveNowPlayedLevel (gameData.DisplayLevel);
			// Index 2 is the third star's score threshold.
			MidenoSaveData.SaveNowLevelThreeStarScore (gameData.LevelData.ScoreGoalsStar [2]);
		}

		public override void OnStateExit (Type nextStateType)
		{
			base.OnStateExit (nextStateType);
			// Booster sequences are fast-forwarded, and the content is made visible again so that
			// the next entry starts from the shown state.
			FastforwardBoostersSequences ();
			SetContentVisibility (true);
			gameObject.SetActive (false);

			if (nextStateType != typeof (LevelTreeSceneStateController)) {
				GameUiController.Instance.TopPanelController.ShowAngela ();
			}
		}
		public void ShowRand()
		{
			// Opens the UI form registered under the name "RandingUI".
			UIManager.GetInstance().ShowUIForms("RandingUI");
		}
		public override void OnExitTransitionStart (Type nextStateType)
		{
			base.OnExitTransitionStart (nextStateType);

			// The goals duplicate is shown only once the basic tutorial step is done, and
			// SetActive runs only when the state actually changes.
			bool showGoalsAnimationDuplicate = Manager<TutorialManager>.Instance.IsTutorialStepDone(
				"TutorialManager.State.Basic");
			if (GoalsAnimationDuplicate.activeSelf != showGoalsAnimationDuplicate) {
				GoalsAnimationDuplicate.SetActive (showGoalsAnimationDuplicate);
			}
		}

		public void DoPreGameSetup ()
		{
			// Boosters appear from level 7 on, judged by either the displayed or the unlocked
			// level.
			var level = 7;
			if (UiData.DisplayLevel >= level || UiData.UnlockedLevel >= level) {
				BoosterPanel.SetActive (true);
				// Content sits 190 on 16:9 screens and 210 on others with one goal, 270 with two
				// goals, and -40 when boosters are hidden.
				if (UiData.Goal2Stats == null) {
					if (AspectInfo.GetAspectRatio() == AspectInfo.AspectRatios.Ratio16_9) {
						ContentOffset = 190;
					} else {
						ContentOffset = 210;
					}

				} else {
					ContentOffset = 270;
				}
			} else {
				BoosterPanel.SetActive (false);
				ContentOffset = -40;
			}

			// Becomes the Facebook panel offset only after SetContentOffset(true).
			PendingFacebookPanelOffset = 70;
			StarsElementController.gameObject.SetActive (true);
			StarsElementController.UpdateStars (UiData.Stars);
			PlayButton.SetActive (true);
			GoalsPanel.SetActive (true);

			RandButton.gameObject.SetActive (true);
			Xian1.gameObject.SetActive (true);
			// The top goals panel starts fully transparent here.
			TopGoalsPanel.alpha = 0;
		}

		public void DoPreGameCleanup ()
		{
			BoosterPanel.SetActive (false);
			PlayButton.SetActive (false);
			StarsElementController.gameObject.SetActive (false);
			StarsElementController.Reset ();
			GoalsPanel.SetActive (false);

			RandButton.gameObject.SetActive (false);
			Xian1.gameObject.SetActive (false);
			// Leaves any running booster animation at its end state.
			FastforwardBoostersSequences ();
		}

		public void DoGameLostSetup ()
		{
			ContentOffset = -60;
			// Facebook panel offset for the lost screen is 60 on 16:9 and 140 on other aspect
			// ratios.
			if (AspectInfo.GetAspectRatio() == AspectInfo.AspectRatios.Ratio16_9) {
				PendingFacebookPanelOffset = 60;
			} else {
				PendingFacebookPanelOffset = 140;
			}
			ReplayButton.SetActive (true);
			GoalsPanel.SetActive (true);
			GameLostPanel.SetActive (true);
			CloseButton.SetActive (true);
			// Reads UiData goal stats, so Refresh must already have run.
			PlayGameLostSequence ();
		}

		public void DoGameLostCleanup ()
		{
			ReplayButton.SetActive (false);
			GoalsPanel.SetActive (false);
			GameLostPanel.SetActive (false);
		}

		public void DoGameWonSetup ()
		{
			// Worked value: -250 plus the 30 Facebook offset puts the content at y = -220 once
			// SetContentOffset(true) and ApplyContentOffset run.
			ContentOffset = -250;
			PendingFacebookPanelOffset = 30;
			AngelaWinPose.SetActive (true);

			ScorePanel.SetActive (true);
			RandPanel.SetActive (true);

			ContinueButton.SetActive (true);
			GameWonStarsElementController.SetActive (true);
			CloseButton.SetActive (false);
			Flares.SetActive (true);
			// The won layout widens spacing to 80 and bottom padding to 60; DoGameWonCleanup puts
			// back 25 and 180.
			VerticalLayoutGroup verticalLayoutGroup = BottomPanelContentFitter.GetComponent<VerticalLayoutGroup> ();
			if (verticalLayoutGroup != null) {
				verticalLayoutGroup.spacing = 80;
				verticalLayoutGroup.padding.bottom = 60;
			}
			// Forces the fitter to lay out again at once with the new spacing.
			BottomPanelContentFitter.SetLayoutVertical ();
			DisplayRequiredNumberOfStars ();
			ForceExitTransition = true;

			RandButton.gameObject.SetActive (true);
			Xian2.gameObject.SetActive (true);
		}

		public void DoGameWonCleanup ()
		{
			// Also turns the content size fitter back on in case it was disabled elsewhere.
			BottomPanelContentFitter.enabled = true;
			AngelaWinPose.SetActive (false);
			ScorePanel.SetActive (false);
			RandPanel.SetActive (false);
			ContinueButton.SetActive (false);
			CloseButton.SetActive (true);
			GameWonStarsElementController.SetActive (false);
			Flares.SetActive (false);
			ForceExitTransition = false;
			VerticalLayoutGroup verticalLayoutGroup = BottomPanelContentFitter.GetComponent<VerticalLayoutGroup> ();
			if (verticalLayoutGroup != null) {
				verticalLayoutGroup.spacing = 25;
				verticalLayoutGroup.padding.bottom = 180;
			}
			RandButton.gameObject.SetActive (false);
			Xian2.gameObject.SetActive (false);
		}

		/// <summary>
		/// Uses ContentOffset + FacebookPanelOffset, so the mode setup and SetContentOffset must
		/// run first; the win sequence gets the same y as its "position" parameter.
		/// </summary>
		public void ApplyContentOffset ()
		{
			ContentTransform.anchoredPosition = new Vector2 (ContentTransform.anchoredPosition.x, ContentOffset + FacebookPanelOffset);
			WinEntrySequence.SetVectorParameter ("position", new Vector4(0, ContentOffset + FacebookPanelOffset));
		}

		void PlayGameLostSequence ()
		{
			// A goal missing from UiData counts as neither present nor achieved, so its success
			// flag stays false.
			int numberOfGoals = 0;
			var goal1Achieved = GoalStatus.Failed;
			var goal2Achieved = GoalStatus.Failed;

			if (UiData.Goal1Stats != null) {
				numberOfGoals += 1;
				goal1Achieved = UiData.IsGoal1Achieved;
				Goal1UiController.SetAchieved (goal1Achieved, true, false);
				Goal1AnimationUiController.SetAchieved (goal1Achieved, true, false);
			}
			if (UiData.Goal2Stats != null) {
				numberOfGoals += 1;
				goal2Achieved = UiData.IsGoal2Achieved;
				Goal2UiController.SetAchieved (goal2Achieved, true, false);
				Goal2AnimationUiController.SetAchieved (goal2Achieved, true, false);
			}

			GameLostSequence.SetIntParameter ("NumGoals", numberOfGoals);
			GameLostSequence.SetBoolParameter ("FirstGoalSuccess", goal1Achieved == GoalStatus.Achieved);
			GameLostSequence.SetBoolParameter ("SecondGoalSuccess", goal2Achieved == GoalStatus.Achieved);
			GameLostSequence.Play (true);
		}

		void DisplayRequiredNumberOfStars ()
		{
			for (int i = 0; i < StarsWonStars.Length; i++) {
				StarsWonStars [i].SetActive (HasStarWithIndexBeenReached (i));
				// Reached stars are activated at zero scale, so they stay invisible until
				// something scales them up.
				StarsWonStars [i].transform.localScale = Vector3.zero;
			}
		}

		bool HasStarWithIndexBeenReached (int index)
		{
			// Star indices are zero-based: with UiData.Stars = 2, indices 0 and 1 count as
			// reached.
			return index < UiData.Stars;
		}

		public void Refresh (GameDialogSceneStateData uiData)
		{
			UiData = uiData;
			LevelText.Localize ("level", uiData.DisplayLevel);
            
            // Shows 0 as the score, but the rank text is still worked out from the saved score.
            SetScoreLabelText (0);
			UpdateBoosters ();
		}

		public void SetGoldLabelText (int rewardValue)
		{
			GetGoldLabel.Localize ("social.get_gold", rewardValue);
		}

		public void SetGoldLabelVisibility (bool visible)
		{
			GetGoldLabelParent.SetActive (visible);
		}

		/// <summary>
		/// The score shown comes from the argument, while the rank comes from the saved level
		/// score.
		/// </summary>
		void SetScoreLabelText (int score)
		{
			ScoreLabel.Localize("game.mode.score", StringFormatHelper.FormatWithHairSpace (score));

			int rank = GetUserRank();
			// 101 is GetUserRank's sentinel for a score below every threshold.
			if (rank==101)
			{
				RandText.text = string.Format("{0}{1}", "最高排名：", "未上榜");
			}
			else
            RandText.text = string.Format("{0}{1}", "最高排名：", rank);
		}

		int GetUserRank()
		{
			// Each step lowers the factor by 0.01, from 1.99 for rank 1 to 1.00 for rank 100.
			for (int i = 0; i < 100; i++)
			{
				double x = 1+((100 - (double)(i+1))/100);
				// Worked example: with a three-star score of 1000 and a saved score of 1500, 1500
				// > 1500 fails at rank 50, and at rank 51 1500 > 1490 holds, so the rank is 51.
				if (MidenoSaveData.GetLevelScore() > (int)(MidenoSaveData.GetNowLevelThreeStarScore() * x))
				{
					return i+1;
				}
			}
			// A saved score at or below the three-star score passes no step.
			return 101;
		}

		void UpdateBoosters ()
		{
			if (UiData.BoosterData == null) {
				return;
			}
	
			int preGameBoosterCount = 0;
			for (int i = 0; i < UiData.BoosterData.Count; i++) {
				Model.BoosterData boosterData = UiData.BoosterData [i];
				// Clears the used flag on every booster, including those not in pre-game, so none
				// stays marked from an earlier game.
				boosterData.IsBoosterUsed = false;

				if (!boosterData.IsInPregame) {
					continue;
				}

				// Pre-game boosters fill the slots in list order; slots past the count keep their
				// earlier data.
				Boosters [preGameBoosterCount].BoosterData = boosterData;

				preGameBoosterCount++;
			}
		}

		public void FastforwardBoostersSequences ()
		{
			for (int i = 0; i < Boosters.Length; i++) {
				Boosters [i].FastforwardPlayingSequences ();
			}
		}

		public void SetBoosterUsed (int index, bool used)
		{
			// Nothing is done when the state is unchanged, so its animation does not replay.
			if (Boosters [index].BoosterData.IsBoosterUsed == used) {
				return;
			}

			Boosters [index].SetBoosterUsed (used);
		}

		public BoosterController GetBoosterButtonAtIndex (int index)
		{
			return Boosters [index];
		}

		public void SetBoosterLockedState (int currentLevel)
		{
			for (int i = 0; i < Boosters.Length; i++) {
				Boosters [i].SetBoosterLockedState (currentLevel);
			}
		}

		public void UpdateGoals (bool showGoalCompletedness)
		{
			// Every goal view is hidden first, and only the goals present in UiData are turned
			// back on.
			Goal1UiController.gameObject.SetActive (false);
			Goal2UiController.gameObject.SetActive (false);
			Goal1AnimationUiController.gameObject.SetActive (false);
			Goal2AnimationUiController.gameObject.SetActive (false);
			GoalOneCompletedImage.gameObject.SetActive (showGoalCompletedness);
			GoalTwoCompletedImage.gameObject.SetActive (showGoalCompletedness);

			bool hasFirstGoal = UiData.Goal1Stats != null;
			bool noSecondGoal = UiData.Goal2Stats == null;
			// The two-goal layout needs both goals; if only goal 2 exists, it still shows, but
			// with the one-goal sizes.
			bool doubleGoal = hasFirstGoal && !noSecondGoal;

			Goal1LayoutElement.enabled = doubleGoal;
			Goal2LayoutElement.enabled = doubleGoal;
			Goal1AnimatedLayoutElement.enabled = doubleGoal;
			Goal2AnimatedLayoutElement.enabled = doubleGoal;
			// Panel heights are 275 with two goals and 210 with one; the animated panel's left
			// padding is 59 or 0 to match.
			GoalsPanelLayoutElement.preferredHeight = !doubleGoal ? 210 : 275;
			AnimatedGoalsPanelLayoutElement.preferredHeight = !doubleGoal ? 210 : 275;
			AnimatedGoalsPanelLayoutGroup.padding.left = !doubleGoal ? 0 : 59;

			if (hasFirstGoal) {
				Goal1UiController.gameObject.SetActive (true);
				Goal1AnimationUiController.gameObject.SetActive (true);

				Goal1UiController.SetGoalType (UiData.Goal1Stats.First, UiData.Goal1Stats.Second);
				Goal1AnimationUiController.SetGoalType (UiData.Goal1Stats.First, UiData.Goal1Stats.Second);

				GoalsTextOnPreGame.Localize("game.header.goal");
				GoalsTextOnAnimation.Localize("game.header.goal");
			}

			if (!noSecondGoal) {
				Goal2UiController.gameObject.SetActive (true);
				Goal2AnimationUiController.gameObject.SetActive (true);

				Goal2UiController.SetGoalType (UiData.Goal2Stats.First, UiData.Goal2Stats.Second);
				Goal2AnimationUiController.SetGoalType (UiData.Goal2Stats.First, UiData.Goal2Stats.Second);

				// Runs after the goal-1 block, so the plural header replaces the singular one when
				// there are two goals.
				GoalsTextOnPreGame.Localize("game.header.goals");
				GoalsTextOnAnimation.Localize("game.header.goals");
			}
		}

		public override SequenceMode GetEnterSequenceMode (Type previousStateType)
		{
			return SequenceMode.Transition;
		}

		public override SequenceMode GetExitSequenceMode (Type nextStateType)
		{
			// Returning to the level tree skips the transition unless the won setup set
			// ForceExitTransition.
			if (nextStateType == typeof (LevelTreeSceneStateController) && !ForceExitTransition) {
				return SequenceMode.NoTransition;
			}

			return SequenceMode.Transition;
		}

		public void ResetAllGameWonStars ()
		{
			for (int i = 0; i < GameWonStars.Length; i++) {
				GameWonStars [i].SetSpriteAndMaterialWithName ("StarEmpty");
			}
		}

		public override void OnPreUpdate (float deltaTime)
		{
			base.OnPreUpdate (deltaTime);

			// Worked trace: the counter goes from 0 to 1 to 2 on the first two calls, and the
			// third call applies the change because 2 > 1.
			if (ShouldChangeContentOnNextFrame) {
				if (FramesSinceContentVisibilityToggle > 1) {
					SetContentVisibility (ChangedContentVisibilityValue);
					ShouldChangeContentOnNextFrame = false;
				} else {
					FramesSinceContentVisibilityToggle++;
				}
			}
		}

		public void SetContentVisibility (bool shown, bool immediate, Action transitionDone, bool transitioningToBoosterPurchase)
		{
			TransitioningToBoosterPurchase = transitioningToBoosterPurchase;
			// The immediate path does not store transitionDone, so no callback runs for it.
			if (immediate) {
				SetContentVisibility (shown);
			} else {
				ExitTransitionDone = transitionDone;
				ShouldChangeContentOnNextFrame = true;
				ChangedContentVisibilityValue = shown;
				FramesSinceContentVisibilityToggle = 0;
			}
		}

		public void SetContentVisibility (bool shown)
		{
			// Showing activates the objects before the enter animation; hiding only plays the exit
			// animation, and OnExitTransitionEnd later deactivates the objects.
			if (shown) {
				TransitioningToBoosterPurchase = false;
				ContentGameObject.SetActive (shown);
				BackgroundGameObject.SetActive (shown);
				BoosterToPregameEntrySequence.Play ("Enter");
			} else {
				BoosterToPregameEntrySequence.Play ("Exit");
			}
		}

		public override void OnExitTransitionEnd ()
		{
			base.OnExitTransitionEnd ();

			// Runs only when a deferred change left a callback; the background stays active when
			// the content was hidden for a booster purchase.
			if (ExitTransitionDone != null) {
				ContentGameObject.SetActive (false);
				if (!TransitioningToBoosterPurchase) {
					BackgroundGameObject.SetActive (false);
				}
				ExitTransitionDone ();
				// Cleared after the call, so a later exit transition cannot run it again.
				ExitTransitionDone = null;
			}
		}

		public void SetNormalEnterSequence ()
		{
			UiSequence = NormalEntrySequence;
		}

		public void SetPregameEnterSequence ()
		{
			UiSequence = PregameEntrySequence;
		}

		public void SetWinSequenceScore ()
		{
			WinEntrySequence.SetIntParameter ("score", UiData.Score);
		}

		public void SetWinEnterSequence ()
		{
			UiSequence = WinEntrySequence;
		}

		public void PlayGameWonSting ()
		{
			// This sets the music's game mode to 4, the won sting.
			Manager<GameAudioManager>.Instance.MusicStateMachine.SetIntTriggerParameter ((int)GameAudioMusicMachine.Parameter.INT_GAME_MODE, 4);
		}

		public void PlayGameStartSfx ()
		{
			StartGameAudioEvent.Play ();
		}

		public void TryToPlayStarReachedSfx (int index)
		{
			if (!HasStarWithIndexBeenReached (index)) {
				return;
			}

			if (index == 0) {
				Star1GameAudioEvent.Play ();	
			} else if (index == 1) {
				Star2GameAudioEvent.Play ();	
			} else if (index == 2) {
				Star3GameAudioEvent.Play ();	
			}
		}

		/// <summary>
		/// Copies the offset chosen by the last mode setup, so call it after that setup and before
		/// ApplyContentOffset.
		/// </summary>
		public void SetContentOffset (bool setHigher)
		{
			if (setHigher) {
				FacebookPanelOffset = PendingFacebookPanelOffset;
			} else {
				FacebookPanelOffset = 0;
			}
		}

		public void SetVisibilityForFacebookPanel (bool visible)
		{
			FacebookPanel.SetActive (visible);
		}

		public void SetVisibilityForFbButton (bool visible)
		{
			PnlFbConnect.SetActive (visible);
		}

		public void SetVisibilityForLeaderboard (bool visible)
		{
			PnlFbFriends.SetActive (visible);
		}

		public void SetVisibilityForFacebookLoadingSpinner (bool visible)
		{
			LoadingSpinner.SetActive (visible);
		}

		public void SetVisibilityForInviteFriends (bool visible)
		{
			InviteFriendsPanel.gameObject.SetActive (visible);
		}

		public void SetLeaderboardFriends(List<LeaderboardCellData> friends)
		{
			LeaderboardScrollView.Clear ();
			LeaderboardCellData currentUser = null;
			for (int i = 0; i < friends.Count; i++) {
				var friend = friends [i];
				// An entry without level data is taken as the current user's own row.
				var isUserProfile = friend.FriendData.LevelData == null;
				// Only the first ten entries are kept, but the user's row is always added,
				// whatever its place.
				if (i >= MaxShownFriends && !isUserProfile) {
					continue;
				}
				// Positions come from the original list index, so a user at index 14 shows
				// position 15 even when rows before it were dropped.
				friend.FriendPosition = i + 1;
				LeaderboardScrollView.Add (friend);
				if (isUserProfile) {
					currentUser = friend;
				}
			}
			InviteFriendsPanel.SetAsFirstSibling ();

			// An empty list stops here, before the view refreshes or centers on a cell.
			if (friends.Count == 0) {
				return;
			}
			LeaderboardScrollView.RefreshView ();
			LeaderboardScrollView.CenterOnCell (currentUser);
		}
	}
}
