using UnityEngine;

namespace Renrebex.ColorSwitch.Push
{
    /// <summary>
    /// Push notifications: the device's subscribe prompt is asked for once ever.
    /// </summary>
    public class PushManager
    {
        public const string PromptShownKey = "PushManager.PromptShown";

        public bool TryToOpenSubscribeToPushDialog()
        {
            if (PlayerPrefs.GetInt(PromptShownKey) == 1)
            {
                return false;
            }
            PlayerPrefs.SetInt(PromptShownKey, 1);
            return true;
        }
    }
}
