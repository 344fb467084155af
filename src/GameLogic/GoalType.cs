/*
 * Goal kinds: keys of level goals and goal progress counts.
 */
namespace Renrebex.ColorSwitch.GameLogic
{
    public enum GoalType
    {
        ClearBoxes,
        CleanInk,
        Buttons
    }
}
