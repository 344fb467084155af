namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// Whether a goal of the level was reached when the game ended.
    /// </summary>
    public enum GoalStatus
    {
        Failed,
        Achieved
    }
}
