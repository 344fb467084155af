namespace Renrebex.ColorSwitch.GameLogic.Board.Events
{
    /// <summary>
    /// A burst on the board, at its cell.
    /// </summary>
    public class BurstEventData
    {
        public PositionIndex Index { get; set; }
    }
}
