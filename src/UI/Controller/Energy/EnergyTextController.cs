/*
 * Shows the player's lives, the countdown to the next life and the unlimited-lives countdown.
 * OnLivesUpdated writes the count or the "full" text and a timer. When
 * ShouldUpdateNumberOfLivesInRuntime is set, it then lets UpdateNumberOfLivesTexts and
 * UpdateEnergyTimerText swap between the regular and unlimited elements. With that flag set the
 * controller also subscribes to life-change events and refreshes the timers on every pre-update.
 * Without it, the controller renders once in Awake and later only when its public methods are
 * called.
 */
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.Logic;
using Renrebex.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.ColorSwitch.UI.Controller.Energy
{
    // Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
    using Text = UnityEngine.UI.Text;

    public class EnergyTextController : BucketUpdateBehaviour
    {
        [SerializeField]
        private Localizer EnergyTimerText;
        [SerializeField]
        private Text EnergyNumText;
        [SerializeField]
        private Text UnlimiteEnergyTimerText;
        [SerializeField]
        private GameObject UnlimitedImage;
        [SerializeField]
        private GameObject PlusButton;

        /// <summary>
        /// Read in Awake, so changing it later neither subscribes nor unsubscribes; it also gates
        /// the timer refresh in OnPreUpdate and the element swapping.
        /// </summary>
        public bool ShouldUpdateNumberOfLivesInRuntime;

        private MainGameLogic MainGameLogic;

        protected override void Awake()
        {
            base.Awake();

            MainGameLogic = Manager<Main>.Instance.MainGameLogic;

            if (ShouldUpdateNumberOfLivesInRuntime)
            {
                AddEvents();
            }

            // Renders once whatever the flag is, so the texts are correct from the start.
            OnLivesUpdated();
        }

        public override void OnPreUpdate(float deltaTime)
        {
            base.OnPreUpdate(deltaTime);

            OnLivesTimerUpdated();
        }

        public void OnLivesUpdated()
        {
            OnLivesUpdated(0);
        }

        /// <summary>
        /// The index matches the event signature and is unused. When lives are below maximum the
        /// unlimited state is not checked, and the regular count and next-life countdown are
        /// written.
        /// </summary>
        public void OnLivesUpdated(int lifeIndex)
        {
            if (MainGameLogic.HasMaxLives)
            {
                if (MainGameLogic.IsUnlimitedLivesActivated)
                {
                    UpdateUnlimitedLivesTimer();
                }
                else
                {
                    // At maximum without unlimited lives no countdown runs, so the timer text
                    // shows the localized full message.
                    EnergyTimerText.Localize("energy.full");
                    EnergyNumText.text = string.Format("{0}", MainGameLogic.Lives);
                }
            }
            else
            {
                EnergyNumText.text = string.Format("{0}", MainGameLogic.Lives);
                UpdateFirstLifeTimer();
            }

            UpdateUnlimitedLivesIndicator();
        }

        /// <summary>
        /// Runs from OnPreUpdate; at maximum lives without unlimited lives it leaves the full
        /// message as it is.
        /// </summary>
        private void OnLivesTimerUpdated()
        {
            if (!ShouldUpdateNumberOfLivesInRuntime)
            {
                return;
            }

            if (MainGameLogic.HasMaxLives)
            {
                if (MainGameLogic.IsUnlimitedLivesActivated)
                {
                    UpdateUnlimitedLivesTimer();
                }
            }
            else
            {
                UpdateFirstLifeTimer();
            }

            UpdateUnlimitedLivesIndicator();
        }

        private void UpdateUnlimitedLivesTimer()
        {
            TimeSpan timeUntilUnlimitedLivesActivationEnd = MainGameLogic.TimeUntilUnlimitedLivesActivationEnd;
            // One second is added so the countdown rounds up and never shows 0:00:00 while time
            // remains; 0.4 s left displays as 0:00:01 rather than 0:00:00. TotalHours lets the
            // hours go past 24.
            timeUntilUnlimitedLivesActivationEnd = timeUntilUnlimitedLivesActivationEnd.Add(new TimeSpan(0, 0, 1));
            UnlimiteEnergyTimerText.text = string.Format("{0:0}:{1:00}:{2:00}", (int)timeUntilUnlimitedLivesActivationEnd.TotalHours,
                timeUntilUnlimitedLivesActivationEnd.Minutes, timeUntilUnlimitedLivesActivationEnd.Seconds);
        }

        private void UpdateFirstLifeTimer()
        {
            TimeSpan timeUntilNextFreeLife = MainGameLogic.TimeUntilNextFreeLife;
            // Only minutes and seconds are shown, with the same one-second round-up as the
            // unlimited timer: 4:59.6 left becomes 5:00.6 and displays "05:00"; any hours are
            // dropped.
            timeUntilNextFreeLife = timeUntilNextFreeLife.Add(new TimeSpan(0, 0, 1));
            // Writes the text component directly, replacing whatever Localize put there.
            EnergyTimerText.GetText().text = string.Format("{0:00}:{1:00}", timeUntilNextFreeLife.Minutes,
                timeUntilNextFreeLife.Seconds);
        }

        /// <summary>
        /// updates both timers and number of lives texts for UI elements which are updated only when animated
        /// </summary>
        private void UpdateUnlimitedLivesIndicator()
        {
            if (!ShouldUpdateNumberOfLivesInRuntime)
            {
                return;
            }

            UpdateNumberOfLivesTexts();
            UpdateEnergyTimerText();
        }

        /// <summary>
        /// update number of lives texts for UI elements which are updated only when animated; for UI elements which are updated instantly we need and updated events
        /// </summary>
        public void UpdateNumberOfLivesTexts()
        {
            if (MainGameLogic.IsUnlimitedLivesActivated)
            {
                if (!UnlimitedImage.activeInHierarchy)
                {
                    UnlimitedImage.SetActive(true);
                    OnLivesUpdated();
                }
                if (EnergyNumText.gameObject.activeSelf)
                {
                    EnergyNumText.gameObject.SetActive(false);
                }
                // The plus button is optional; while it is hidden the unlimited timer sits at x
                // 25.2, and it moves back to x 13 when the button returns, keeping its y.
                if (PlusButton != null && PlusButton.activeSelf)
                {
                    PlusButton.SetActive(false);
                    UnlimiteEnergyTimerText.rectTransform.anchoredPosition = new Vector2(25.2f, UnlimiteEnergyTimerText.rectTransform.anchoredPosition.y);
                }
            }
            else
            {
                if (UnlimitedImage.activeInHierarchy)
                {
                    UnlimitedImage.SetActive(false);
                }
                // The element is switched on before OnLivesUpdated, which re-enters this method
                // through UpdateUnlimitedLivesIndicator; with activeSelf already true, the nested
                // pass skips this branch.
                if (!EnergyNumText.gameObject.activeSelf)
                {
                    EnergyNumText.gameObject.SetActive(true);
                    OnLivesUpdated();
                }
                if (PlusButton != null && !PlusButton.activeSelf)
                {
                    PlusButton.SetActive(true);
                    UnlimiteEnergyTimerText.rectTransform.anchoredPosition = new Vector2(13f, UnlimiteEnergyTimerText.rectTransform.anchoredPosition.y);
                    OnLivesUpdated();
                }
            }
        }

        /// <summary>
        /// update timer (corresponding to the currently active number of lives text) texts for UI elements which are updated only when animated; for UI elements which are updated instantly we need and updated events
        /// </summary>
        public void UpdateEnergyTimerText()
        {
            // Mirrors UpdateNumberOfLivesTexts for the two timer texts: only the one matching the
            // current lives mode stays active, and showing one triggers a fresh OnLivesUpdated.
            if (MainGameLogic.IsUnlimitedLivesActivated)
            {
                if (!UnlimiteEnergyTimerText.gameObject.activeInHierarchy)
                {
                    UnlimiteEnergyTimerText.gameObject.SetActive(true);
                    OnLivesUpdated();
                }
                if (EnergyTimerText.gameObject.activeSelf)
                {
                    EnergyTimerText.gameObject.SetActive(false);
                }
            }
            else
            {
                if (UnlimiteEnergyTimerText.gameObject.activeInHierarchy)
                {
                    UnlimiteEnergyTimerText.gameObject.SetActive(false);
                }
                if (!EnergyTimerText.gameObject.activeSelf)
                {
                    EnergyTimerText.gameObject.SetActive(true);
                    OnLivesUpdated();
                }
            }
        }

        private void OnDestroy()
        {
            RemoveEvents();
        }

        public void AddEvents()
        {
            // Unsubscribing first leaves a single subscription after repeated calls; removing a
            // handler that was never added has no effect.
            RemoveEvents();

            MainGameLogic.OnLifeChange += OnLivesUpdated;
            // Both events go to the same handler, so a change in either the count or the unlimited
            // state redraws everything.
            MainGameLogic.OnUnlimitedLifeChange += OnLivesUpdated;
        }

        public void RemoveEvents()
        {
            MainGameLogic.OnLifeChange -= OnLivesUpdated;
            MainGameLogic.OnUnlimitedLifeChange -= OnLivesUpdated;
        }
    }
}
