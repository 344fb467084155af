using UnityEngine;

namespace Renrebex.ColorSwitch.UI
{
    /// <summary>
    /// The game scene's top panel, with Angela.
    /// </summary>
    public class TopPanelController : MonoBehaviour
    {
        [SerializeField]
        private GameObject Angela;

        public void HideAngela()
        {
            Angela.SetActive(false);
        }

        public void ShowAngela()
        {
            Angela.SetActive(true);
        }
    }
}
