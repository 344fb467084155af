using System.Collections.Generic;
using Renrebex.Logic;
using Renrebex.Logic.TutorialSM.Enum;
using UnityEngine;

namespace Renrebex.ColorSwitch.Tutorial
{
    /// <summary>
    /// Tutorial progress: a step is done once its key is saved as 1. Triggers from the game are kept in
    /// order for the tutorial state machine.
    /// </summary>
    public class TutorialManager : Manager<TutorialManager>
    {
        public readonly List<KeyValuePair<TutorialTriggerTypeEnum, object>> Triggers = new List<KeyValuePair<TutorialTriggerTypeEnum, object>>();

        public bool IsTutorialStepDone(string tutorialPrefKey)
        {
            return PlayerPrefs.GetInt(tutorialPrefKey) == 1;
        }

        public void OnTutorialTrigger(TutorialTriggerTypeEnum trigger, object data = null)
        {
            Triggers.Add(new KeyValuePair<TutorialTriggerTypeEnum, object>(trigger, data));
        }
    }
}
