using UnityEngine;

namespace Renrebex.ColorSwitch.UI.Controller.Boosters
{
    /// <summary>
    /// Moves the listed objects between the dialog-camera layer and the overlay layer, so pre-game
    /// booster effects render with the right camera.
    /// </summary>
    public class SwitchBoosterEffectLayer : MonoBehaviour
    {
        public GameObject[] AffectedGameObjects;

        /// <summary>
        /// switch all objects which are relevant for the pre-game booster effects over to the overlay(UI) camera layer
        /// </summary>
        public void SwitchToDialogCamera()
        {
            for (int i = 0; i < AffectedGameObjects.Length; i++)
            {
                AffectedGameObjects[i].layer = (int) LegacyLayers.CurrencyDialogCamera;
            }
        }

        public void SwitchToOverlay()
        {
            for (int i = 0; i < AffectedGameObjects.Length; i++)
            {
                AffectedGameObjects[i].layer = (int) LegacyLayers.Overlay;
            }
        }
    }
}
