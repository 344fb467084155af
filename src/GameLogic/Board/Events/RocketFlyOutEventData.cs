namespace Renrebex.ColorSwitch.GameLogic.Board.Events
{
    /// <summary>
    /// A box of rockets at Index firing its rockets at the child epicenters' cells.
    /// </summary>
    public class RocketFlyOutEventData : BurstEventData
    {
        public BurstEventData[] ChildEpicenter { get; set; }
    }
}
