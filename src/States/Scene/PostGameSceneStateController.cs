using System;
using Renrebex.ColorSwitch.Utils;
using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// The screen after a level, entered with the finished game's GameDialogSceneStateData. A won level
    /// is completed (the next one unlocks), its score kept as the player's best, and the won screen
    /// shows the score, rank and stars; a lost one shows which goals were achieved. Both show the
    /// friends leaderboard.
    /// </summary>
    public class PostGameSceneStateController : LeaderboardConnectSceneStateController<PrePostSceneStateUiController, SceneStatePersistentData>
    {
        protected override void OnStateEnter(Type previousStateType, object userData)
        {
            GameDialogSceneStateData uiData = (GameDialogSceneStateData)userData;
            GameData = uiData.GameData;
            if (uiData.IsWon)
            {
                UiController.SetWinEnterSequence();
            }
            else
            {
                UiController.SetNormalEnterSequence();
            }
            base.OnStateEnter(previousStateType, GameData);

            UiController.Refresh(uiData);
            if (uiData.IsWon)
            {
                Main main = Manager<Main>.Instance;
                main.LevelManager.CompleteLevel(GameData);
                main.SocialUserManager.SetUserScoreForLevel(GameData.WorldIndex, GameData.StageIndex, GameData.LevelIndex, uiData.Score);
                MidenoSaveData.SaveLevelScore(uiData.Score);
                UiController.DoGameWonSetup();
                UiController.SetWinSequenceScore();
                UiController.SetScoreText = uiData.Score;
            }
            else
            {
                UiController.UpdateGoals(true);
                UiController.DoGameLostSetup();
            }
            RefreshFacebookUi(null);
        }
    }
}
