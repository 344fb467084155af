using System;

namespace Renrebex.ColorSwitch.States.Dialogs
{
    /// <summary>
    /// What the life purchase dialog offers: the player's lives, whether it shows the time to the next
    /// free life, the lives each option gives, and the state that opened it.
    /// </summary>
    public class LifePurchaseDialogStateData
    {
        public int Lives { get; private set; }

        public LifePurchaseDialogStateData(int lives, bool showTimer, int[] purchaseOptions, Type sender)
        {
            Lives = lives;
        }
    }
}
