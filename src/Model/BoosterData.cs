namespace Renrebex.ColorSwitch.Model
{
    /// <summary>
    /// One booster: how many the player owns, its sprite, the level (or tutorial step) that unlocks it,
    /// whether it shows on the pre-game screen and whether it is equipped for the next level.
    /// </summary>
    public class BoosterData
    {
        public int Amount { get; set; }
        public string TextureName { get; set; }
        public bool IsBoosterUsed { get; set; }
        public int UnlockLevel { get; set; }
        public string TutorialPrefKey { get; set; }
        public bool IsInPregame { get; set; }
    }
}
