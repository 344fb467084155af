using UnityEngine;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// The camera that films the worlds' characters.
    /// </summary>
    public class CharacterCameraController : MonoBehaviour
    {
    }
}
