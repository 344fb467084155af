using Renrebex.Logic;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic.Board
{
    /// <summary>
    /// The board scene's manager.
    /// </summary>
    public class GameManager : Manager<GameManager>
    {
        [SerializeField]
        private GameObject GameScene;

        public void ToggleGameScene(bool show)
        {
            GameScene.SetActive(show);
        }
    }
}
