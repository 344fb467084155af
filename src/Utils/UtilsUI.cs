namespace Renrebex.ColorSwitch.Utils
{
    /// <summary>
    /// Render layers: the board, and the overlay drawn above it.
    /// </summary>
    public static class UtilsUI
    {
        public const int LayerBoard = 8;
        public const int LayerOverlay = 9;
    }
}
