using UnityEngine;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// A world's character: one piece of its outfit is shown for each completed stage.
    /// </summary>
    public class CharacterUiController : MonoBehaviour
    {
        public int Pieces;
    }
}
