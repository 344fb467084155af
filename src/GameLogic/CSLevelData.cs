using System.Collections.Generic;

namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// One level of the level data file: the scores for one, two and three stars and its goals (goal
    /// type to the amount needed).
    /// </summary>
    public class CSLevelData
    {
        public int[] ScoreGoalsStar { get; set; }
        public Dictionary<GoalType, int> Goals { get; set; }
    }
}
