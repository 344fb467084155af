/*
 * Booster slot for in-game powerups with a ready state. When ready, the image switches to a
 * refractive material and grows by 15%. When not ready, it goes back to the material it had after
 * BoosterData was last assigned. Ready and not-ready sounds play only on a real change. The
 * enabled state lives in a CanvasGroup's interactable flag.
 */
using Renrebex.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.ColorSwitch.UI.Controller.Boosters
{
    public class PowerupController : BoosterController
    {
        [SerializeField]
        private Material RefractiveMaterial;
        [SerializeField]
        private AudioEventObject PowerupReadyAudioEvent;
        [SerializeField]
        private AudioEventObject PowerupUnReadyAudioEvent;

        [SerializeField]
        private CanvasGroup CanvasGroup;

        private Material OriginalMaterial;

        public bool IsEnabled
        {
            get
            {
                return CanvasGroup.interactable;
            }
        }

        public bool IsReady { get; set; }

        public override Model.BoosterData BoosterData
        {
            get
            {
                return base.BoosterData;
            }

            set
            {
                base.BoosterData = value;
                // Captured after the base setter has applied sprite and material, so this is what
                // SetPowerReady(false) restores; it stays null until BoosterData is set.
                OriginalMaterial = BoosterImage.material;
            }
        }

        public void SetPowerReady(bool ready, bool used = false)
        {
            // Sound plays only when the state flips and the call is not about a use: IsReady
            // false, ready true, used false plays the ready sound, while the same call with used
            // true is silent.
            if (IsReady != ready && !used)
            {
                if (ready)
                {
                    PowerupReadyAudioEvent.Play();
                }
                else
                {
                    PowerupUnReadyAudioEvent.Play();
                }
            }

            IsReady = ready;

            if (ready)
            {
                BoosterImage.material = RefractiveMaterial;
                BoosterImage.transform.localScale = Vector3.one * 1.15f;
            }
            else
            {
                BoosterImage.material = OriginalMaterial;
                BoosterImage.transform.localScale = Vector3.one;
            }

            // After a use the amount label is refreshed from the model.
            if (used)
            {
                SetBoosterAmountLabel();
            }
        }

        public void SetEnabled(bool enabled)
        {
            CanvasGroup.interactable = enabled;
        }
    }
}
