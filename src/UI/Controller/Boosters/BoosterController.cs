/*
 * Base UI for a booster slot. Assigning BoosterData refreshes the amount label, passes the data to
 * the button as its action payload and sets the sprite from the data's texture name. The label
 * shows the count, or a larger "+" when nothing is left. Subclasses add ready, locked and equipped
 * states on top.
 */
using Renrebex.ColorSwitch.Model;
using Renrebex.ColorSwitch.Ui;
using Renrebex.Logic;
using Renrebex.UI;
using Starlite.Raven;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.ColorSwitch.UI.Controller.Boosters
{
    // Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
    using Text = UnityEngine.UI.Text;

    public class BoosterController : BucketUpdateBehaviour
    {
        [SerializeField]
        protected Text BoosterAmount;

        [SerializeField]
        protected SequenceMessageEventActionButton BoosterButton;

        [SerializeField]
        public AtlasImage BoosterImage;

        protected BoosterData m_BoosterData;

        public RavenSequence BoosterBoughtSequence;

        public virtual BoosterData BoosterData
        {
            get
            {
                return m_BoosterData;
            }
            set
            {
                // Stored before the label refresh because SetBoosterAmountLabel reads the data
                // back through the property.
                m_BoosterData = value;
                SetBoosterAmountLabel();
                BoosterButton.UserActionData = m_BoosterData;
                BoosterImage.SetSpriteAndMaterialWithName(m_BoosterData.TextureName);
            }
        }

        public virtual void SetBoosterUsed(bool used)
        {
            // Only the model flag changes here; subclasses add the visual reaction.
            m_BoosterData.IsBoosterUsed = used;
        }

        public void OnBoosterHit()
        {
            BoosterBoughtSequence.Play();
            SetBoosterAmountLabel();
        }

        protected void SetBoosterAmountLabel(int modifier = 0)
        {
            string text;
            // The modifier previews a count without touching the model: Amount 1 with modifier -1
            // gives 0, so "+" is shown at size 63 instead of a number at size 43.
            int final = BoosterData.Amount + modifier;

            if (final > 0)
            {
                text = final.ToString();
                BoosterAmount.fontSize = 43;
            }
            else
            {
                text = "+";
                BoosterAmount.fontSize = 63;
            }
            BoosterAmount.text = text;
        }
    }
}
