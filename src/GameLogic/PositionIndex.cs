namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// A cell of the board.
    /// </summary>
    public struct PositionIndex
    {
        public int Row;
        public int Column;

        public PositionIndex(int row, int column)
        {
            Row = row;
            Column = column;
        }
    }
}
