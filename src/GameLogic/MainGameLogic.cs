/*
 * Works out lives lazily on each read. The saved count gains one per full 30 minutes since the
 * saved refill start, capped at five. The new count is saved, and the start moves forward only by
 * the whole intervals used, so partial progress carries over. Unlimited lives last until a saved
 * end time; a changed status raises OnUnlimitedLifeChange. Times are stored as round-trip "o"
 * strings.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// Lives: up to MaxLives, refilled one every LifeRefillTime from the saved time the refill started,
    /// and unlimited lives until a saved end time. Read through the clock UtcNow; changes found on a read
    /// are saved and announced through OnLifeChange and OnUnlimitedLifeChange.
    /// </summary>
    public class MainGameLogic
    {
        public const int MaxLives = 5;
        public static readonly TimeSpan LifeRefillTime = TimeSpan.FromMinutes(30);

        public const string LivesKey = "MainGameLogic.Lives";
        public const string RefillStartKey = "MainGameLogic.RefillStart";
        public const string UnlimitedLivesEndKey = "MainGameLogic.UnlimitedLivesEnd";

        public Func<DateTime> UtcNow = () => DateTime.UtcNow;

        public event Action<int> OnLifeChange;
        public event Action OnUnlimitedLifeChange;

        /// <summary>
        /// Lives that each option of the life purchase dialog gives.
        /// </summary>
        public readonly int[] LifePurchaseOptions = { 1, MaxLives };

        private bool WasUnlimitedLivesActivated;

        public int Lives
        {
            get
            {
                int lives = PlayerPrefs.GetInt(LivesKey, MaxLives);
                // A full count skips the refill, and a saved count above five is returned
                // unchanged.
                if (lives >= MaxLives)
                {
                    return lives;
                }
                // A missing start reads as DateTime.MinValue, so the interval count is huge and
                // lives fill to five.
                DateTime refillStart = ReadTime(RefillStartKey);
                // Whole intervals only: with 3 lives and a start 65 minutes ago, refilled is 2 and
                // lives become 5.
                int refilled = (int)((UtcNow() - refillStart).Ticks / LifeRefillTime.Ticks);
                if (refilled > 0)
                {
                    lives = Math.Min(MaxLives, lives + refilled);
                    PlayerPrefs.SetInt(LivesKey, lives);
                    // Moving the start by 2 × 30 = 60 minutes keeps the remaining 5 minutes toward
                    // the next life.
                    WriteTime(RefillStartKey, refillStart + TimeSpan.FromTicks(LifeRefillTime.Ticks * refilled));
                    OnLifeChange?.Invoke(lives);
                }
                return lives;
            }
        }

        public bool HasLives
        {
            // Unlimited lives are checked first, so while they run Lives is not read and no refill
            // is written.
            get { return IsUnlimitedLivesActivated || Lives > 0; }
        }

        /// <summary>
        /// Lives count as full while unlimited lives run.
        /// </summary>
        public bool HasMaxLives
        {
            get { return IsUnlimitedLivesActivated || Lives >= MaxLives; }
        }

        public bool IsUnlimitedLivesActivated
        {
            get
            {
                bool activated = TimeUntilUnlimitedLivesActivationEnd > TimeSpan.Zero;
                if (activated != WasUnlimitedLivesActivated)
                {
                    // Raised only on a change. The first read while active raises it, since the
                    // flag starts false.
                    WasUnlimitedLivesActivated = activated;
                    OnUnlimitedLifeChange?.Invoke();
                }
                return activated;
            }
        }

        public TimeSpan TimeUntilNextFreeLife
        {
            // HasMaxLives reads Lives first, which moves the start forward. With 3 lives and a
            // start 12 minutes ago, this gives 18 minutes.
            get { return HasMaxLives ? TimeSpan.Zero : ReadTime(RefillStartKey) + LifeRefillTime - UtcNow(); }
        }

        public TimeSpan TimeUntilUnlimitedLivesActivationEnd
        {
            get
            {
                TimeSpan left = ReadTime(UnlimitedLivesEndKey) - UtcNow();
                // Negative time left is clamped to zero, so unlimited lives count as active only
                // while the end lies ahead.
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        private static DateTime ReadTime(string key)
        {
            string saved = PlayerPrefs.GetString(key);
            // An empty string reads as MinValue. RoundtripKind keeps the UTC kind written by
            // WriteTime.
            return saved.Length == 0 ? DateTime.MinValue : DateTime.Parse(saved, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        private static void WriteTime(string key, DateTime time)
        {
            PlayerPrefs.SetString(key, time.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
