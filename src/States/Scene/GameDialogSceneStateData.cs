using System.Collections.Generic;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.Model;
using Renrebex.ColorSwitch.Utils;

namespace Renrebex.ColorSwitch.States.Scene
{
    /// <summary>
    /// What the screens before and after a level show: the level and its goals (goal type and amount,
    /// in the level's order), the player's unlocked level, a score with the stars it reaches, whether
    /// each goal was achieved, and the boosters to offer. A finished game sends it to the post-game
    /// state.
    /// </summary>
    public class GameDialogSceneStateData
    {
        public GameData GameData { get; private set; }
        public int UnlockedLevel { get; set; }
        public Pair<GoalType, int> Goal1Stats { get; private set; }
        public Pair<GoalType, int> Goal2Stats { get; private set; }
        public int Score { get; private set; }
        public int Stars { get; private set; }
        public GoalStatus IsGoal1Achieved { get; set; }
        public GoalStatus IsGoal2Achieved { get; set; }
        public List<BoosterData> BoosterData { get; set; }

        public GameDialogSceneStateData(GameData gameData, int score)
        {
            GameData = gameData;
            Score = score;
            foreach (KeyValuePair<GoalType, int> goal in gameData.LevelData.Goals)
            {
                if (Goal1Stats == null)
                {
                    Goal1Stats = new Pair<GoalType, int>(goal.Key, goal.Value);
                }
                else
                {
                    Goal2Stats = new Pair<GoalType, int>(goal.Key, goal.Value);
                }
            }
            while (Stars < gameData.LevelData.ScoreGoalsStar.Length && score >= gameData.LevelData.ScoreGoalsStar[Stars])
            {
                Stars++;
            }
        }

        public int DisplayLevel
        {
            get { return GameData.DisplayLevel; }
        }

        /// <summary>
        /// A level is won when every goal it has was achieved.
        /// </summary>
        public bool IsWon
        {
            get { return IsGoal1Achieved == GoalStatus.Achieved && (Goal2Stats == null || IsGoal2Achieved == GoalStatus.Achieved); }
        }
    }
}
