using System.Collections.Generic;
using Renrebex.Logic;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic.Board
{
    /// <summary>
    /// The board scene's manager. It counts how far each goal has advanced.
    /// </summary>
    public class GameManager : Manager<GameManager>
    {
        [SerializeField]
        private GameObject GameScene;

        private readonly Dictionary<GoalType, int> Goals = new Dictionary<GoalType, int>();

        public void ToggleGameScene(bool show)
        {
            GameScene.SetActive(show);
        }

        public int GetGoalProgress(GoalType type)
        {
            int progress;
            Goals.TryGetValue(type, out progress);
            return progress;
        }

        public void UpdateGoal(GoalType type)
        {
            Goals[type] = GetGoalProgress(type) + 1;
        }

        /// <summary>
        /// Advances the goal on a later frame.
        /// </summary>
        public void UpdateGoalDelayed(GoalType type)
        {
            Main.Instance.MainExecutor.Post(() => UpdateGoal(type));
        }
    }
}
