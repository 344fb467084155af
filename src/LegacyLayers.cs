namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// The engine's layer numbers that the cameras draw.
    /// </summary>
    public enum LegacyLayers
    {
        Overlay = 8,
        CurrencyDialogCamera = 9
    }
}
