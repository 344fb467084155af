using UnityEngine;

namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// The menu dialog: opened in a game or on the map, from the menu button's viewport point.
    /// </summary>
    public class MenuDialogStateData
    {
        public Vector3 ButtonViewportPoint { get; private set; }

        public MenuDialogStateData(bool inGame, Vector3 buttonViewportPoint)
        {
            ButtonViewportPoint = buttonViewportPoint;
        }
    }
}
