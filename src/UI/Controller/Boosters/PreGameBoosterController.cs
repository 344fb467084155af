/*
 * Booster slot on the pre-game screen that can be locked, equipped and unequipped. Assigning
 * BoosterData also hides the used marker by scaling it to zero. SetBoosterLockedState uses the
 * unlock level and a tutorial step to decide whether the slot is shown and tappable.
 * SetBoosterUsed writes the flag to the model, finishes any running sequence at once, then plays
 * the equip or unequip sequence. OnEquippedBooster shows one fewer than the stored amount, and
 * OnUnequippedBooster shows it again.
 */
using Renrebex.ColorSwitch.Tutorial;
using Renrebex.Logic;
using Renrebex.UI;
using Starlite.Raven;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.ColorSwitch.UI.Controller.Boosters
{
    public class PreGameBoosterController : BoosterController
    {
        [SerializeField]
        private AtlasImage BoosterUsedImage;
        [SerializeField]
        private GameObject LockImage;
        [SerializeField]
        private GameObject BoosterNumberImage;

        [SerializeField]
        private RavenSequence BoosterEquippedSequence;
        [SerializeField]
        private RavenSequence BoosterUnequippedSequence;

        public override Model.BoosterData BoosterData
        {
            get
            {
                return base.BoosterData;
            }
            set
            {
                base.BoosterData = value;
                BoosterUsedImage.transform.localScale = Vector3.zero;
            }
        }

        public void SetBoosterLockedState(int currentLevel)
        {
            int boosterLevelThreshold = m_BoosterData.UnlockLevel;
            bool tutorialDone = Manager<TutorialManager>.Instance.IsTutorialStepDone(m_BoosterData.TutorialPrefKey);

            // Either condition unlocks: with UnlockLevel 5 and currentLevel 3 the slot is locked
            // unless the tutorial step is done, while currentLevel 5 unlocks it.
            bool isUnlocked = boosterLevelThreshold <= currentLevel || tutorialDone;

            if (isUnlocked)
            {
                // Only alpha changes: a locked booster's image becomes fully transparent with its
                // colour kept, and the lock icon takes the number's place.
                BoosterImage.color = new Color(BoosterImage.color.r, BoosterImage.color.g, BoosterImage.color.b, 1.0f);
            }
            else
            {
                BoosterImage.color = new Color(BoosterImage.color.r, BoosterImage.color.g, BoosterImage.color.b, 0.0f);
            }
            BoosterNumberImage.SetActive(isUnlocked);
            LockImage.SetActive(!isUnlocked);

            BoosterButton.interactable = isUnlocked;
        }

        public override void SetBoosterUsed(bool used)
        {
            // call base to setattribute on model
            base.SetBoosterUsed(used);

            // Running sequences are moved to their end first so the new one does not start over a
            // half-played one.
            FastforwardPlayingSequences();

            if (used)
            {
                BoosterEquippedSequence.Play();
            }
            else
            {
                BoosterUnequippedSequence.Play();
            }
        }

        public void FastforwardPlayingSequences()
        {
            // Play with the instant flag set finishes a sequence that is still playing; idle
            // sequences are left alone.
            if (BoosterEquippedSequence.Playing)
            {
                BoosterEquippedSequence.Play(false, true);
            }
            if (BoosterUnequippedSequence.Playing)
            {
                BoosterUnequippedSequence.Play(false, true);
            }
            if (BoosterBoughtSequence.Playing)
            {
                BoosterBoughtSequence.Play(false, true);
            }
        }

        public void OnEquippedBooster()
        {
            // Shows the count as if one were already spent: Amount 3 displays "2" and Amount 1
            // displays "+", while the model amount is unchanged.
            SetBoosterAmountLabel(-1);
        }

        public void OnUnequippedBooster()
        {
            SetBoosterAmountLabel();
        }

        public bool IsBoosterUsed()
        {
            return m_BoosterData.IsBoosterUsed;
        }
    }
}
