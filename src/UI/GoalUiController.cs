using Renrebex.ColorSwitch.GameLogic;
using Renrebex.UI;
using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.UI
{
    // Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
    using Text = UnityEngine.UI.Text;

    /// <summary>
    /// One goal of a level: its icon and amount, and after a game whether it was achieved.
    /// </summary>
    public class GoalUiController : MonoBehaviour
    {
        [SerializeField]
        private AtlasImage GoalImage;
        [SerializeField]
        private Text AmountText;
        [SerializeField]
        private GameObject AchievedImage;
        [SerializeField]
        private GameObject FailedImage;
        [SerializeField]
        private RavenSequence StatusSequence;

        public void SetGoalType(GoalType goalType, int amount)
        {
            GoalImage.SetSpriteAndMaterialWithName(goalType.ToString());
            AmountText.text = amount.ToString();
        }

        /// <summary>
        /// Shows the achieved or failed mark (or neither when showStatus is false); animate plays the
        /// mark's sequence.
        /// </summary>
        public void SetAchieved(GoalStatus status, bool showStatus, bool animate)
        {
            AchievedImage.SetActive(showStatus && status == GoalStatus.Achieved);
            FailedImage.SetActive(showStatus && status == GoalStatus.Failed);
            if (animate)
            {
                StatusSequence.Play();
            }
        }
    }
}
