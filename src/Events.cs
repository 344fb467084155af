namespace Renrebex.ColorSwitch
{
    /// <summary>
    /// Event bus ids of the game's model (200s).
    /// </summary>
    public enum Events
    {
        CURRENCY_UPDATED = 200
    }
}
