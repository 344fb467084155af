namespace Renrebex.ColorSwitch.Utils
{
    /// <summary>
    /// Render layers: the board, and the overlay drawn above it.
    /// </summary>
    public static class UtilsUI
    {
        public const int LayerBoard = 10;
        public const int LayerOverlay = (int)LegacyLayers.Overlay;
    }
}
