/*
 * Tells whether entering or exiting a state plays a transition sequence.
 */
namespace Renrebex.ColorSwitch.States
{
    public enum SequenceMode
    {
        Transition,
        NoTransition
    }
}
