/*
 * World backgrounds, read by name from the level data file.
 */
namespace Renrebex.ColorSwitch.GameLogic.Board
{
    public enum BackgroundTextureType
    {
        Garden,
        Beach,
        City,
        Space
    }
}
