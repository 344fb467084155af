using System;
using System.Collections.Generic;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.Model;
using Renrebex.ColorSwitch.Utils;
using Renrebex.Logic;
using UnityEngine;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// The pre-game screen's state, which a level click leads to with the level's GameData: the level,
    /// its goals, the stars of the player's best score on it, the scene's boosters with their lock
    /// state, and the friends leaderboard.
    /// </summary>
    public class PreGameSceneStateController : LeaderboardConnectSceneStateController<PrePostSceneStateUiController, SceneStatePersistentData>
    {
        [SerializeField]
        private List<BoosterData> Boosters;

        protected override void OnStateEnter(Type previousStateType, object userData)
        {
            GameData = (GameData)userData;
            UiController.SetPregameEnterSequence();
            base.OnStateEnter(previousStateType, userData);

            int unlockedLevel = Manager<Main>.Instance.LevelManager.UnlockedLevel;
            GameDialogSceneStateData uiData = new GameDialogSceneStateData(GameData, MidenoSaveData.GetLevelScore());
            uiData.UnlockedLevel = unlockedLevel;
            uiData.BoosterData = Boosters;
            UiController.Refresh(uiData);
            UiController.UpdateGoals(false);
            UiController.DoPreGameSetup();
            UiController.SetBoosterLockedState(unlockedLevel);
            RefreshFacebookUi(null);
        }
    }
}
