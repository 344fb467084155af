using Renrebex.Logic;
using Renrebex.Logic.TutorialSM.Enum;
using UnityEngine;

namespace Renrebex.ColorSwitch.Tutorial
{
    /// <summary>
    /// Tutorial progress: a step is done once its key is saved as 1. The tutorial state machine that the
    /// game's triggers drive is the scene's.
    /// </summary>
    public class TutorialManager : Manager<TutorialManager>
    {
        public bool IsTutorialStepDone(string tutorialPrefKey)
        {
            return PlayerPrefs.GetInt(tutorialPrefKey) == 1;
        }

        public void OnTutorialTrigger(TutorialTriggerTypeEnum trigger, object data = null)
        {
        }
    }
}
