/*
 * Passed to NewsPopUpData to tell an automatic opening from a button press.
 */
namespace Renrebex.ColorSwitch.States
{
    public enum NewsPopUpMode
    {
        Auto,
        Manual
    }
}
