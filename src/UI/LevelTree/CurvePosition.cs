namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// A place on a world's path curve: Time runs from 0 at its first level to 1 at its last.
    /// </summary>
    public struct CurvePosition
    {
        public float Time;
    }
}
